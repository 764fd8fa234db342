/*
 * Serves localized strings from the MvvmCross JSON localization plugin. The constructor loads the
 * English resources once, and lookups read the "General" text set under the "Lcs" namespace.
 */
using DradaTra.Mobile.Core.Services.Interfaces;

using MvvmCross.Localization;
using MvvmCross.Plugins.JsonLocalization;

namespace DradaTra.Mobile.Core.Services
{
    public class LanguageService : ILanguageService
    {
        private IMvxLanguageBinder _generalTextSource;

        #region Constructor

        public LanguageService(IMvxTextProviderBuilder builder)
        {
            this.PickLanguage(builder);
        }

        #endregion

        #region Service methods

        public string GetString(LanguageSource source, string key)
        {
            // The source argument is ignored, so every lookup goes to the General text set
            // whatever source is requested.
            return this.GeneralTextSource.GetText(key);
        }
        #endregion

        #region Helper Methods

        private IMvxLanguageBinder GeneralTextSource
        {
            // The binder is created on first use and reused for every later lookup.
            get { return _generalTextSource ?? (_generalTextSource = new MvxLanguageBinder("Lcs", "General")); }
        }

        private void PickLanguage(IMvxTextProviderBuilder builder)
        {
            // The language is fixed, so resources are always loaded from the "en/" folder whatever
            // the device locale is.
            const string lang = "en/";
            builder.LoadResources(lang);
        }

        #endregion
    }
}
