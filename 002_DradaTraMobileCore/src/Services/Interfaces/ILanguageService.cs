namespace DradaTra.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Selects one text source from another.
    /// </summary>
    public enum LanguageSource
    {
        /// <summary>
        /// General is the only source for now.
        /// </summary>
        General
    }

    /// <summary>
    /// Provides the capability to obtain a text string from a source identified by a LanguageSource.
    /// </summary>
    public interface ILanguageService
    {
        /// <summary>
        /// Looks up the text for key in the given source.
        /// </summary>
        string GetString(LanguageSource source, string key);
    }
}
