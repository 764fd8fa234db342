namespace DradaTra.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Represents the physical location of the database.
    /// </summary>
    public interface IDatabaseLocation
    {
        /// <summary>
        /// The personal folder and the database location.
        /// </summary>
        string PersonalFolder { get; }
        string Location { get; }
    }
}
