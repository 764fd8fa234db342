/*
 * Lets the user switch the app's text resources at runtime. The constructor registers French,
 * German and Italian through AddLanguages. Each command property builds a new MvxCommand on every
 * read, and that command passes a locale key to PickLanguage. PickLanguage maps an empty key to
 * "en" and calls IMvxTextProviderBuilder.LoadResources with the result.
 */
using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.JsonLocalization;


namespace DradaTra.Mobile.Core.ViewModels
{
    public class LanguageSelectViewModel : LanguageSettingsViewModel
    {
        private readonly IMvxTextProviderBuilder _builder;

        public LanguageSelectViewModel()
        {
        }

        public LanguageSelectViewModel(IMvxTextProviderBuilder builder)
        {
            _builder = builder;

            // Each call passes a one-element array, so the languages are added in this order:
            // French, German, Italian.
            AddLanguages(new[]
                {
                    new Language {Description = "French", Locale = "fr", FlagUri = new Uri("", UriKind.RelativeOrAbsolute)}
                });
            AddLanguages(new[]
                {
                    new Language {Description = "German", Locale = "de", FlagUri = new Uri("", UriKind.RelativeOrAbsolute)}
                });
            AddLanguages(new[]
                {
                    new Language {Description = "Italian", Locale = "it", FlagUri = new Uri("", UriKind.RelativeOrAbsolute)}
                });
        }

        public ICommand GermanCommand
        {
            // The locale key is the German entry's "de", the name of the German text folder.
            get { return new MvxCommand(() => PickLanguage("de")); }
        }

        public ICommand EnglishCommand
        {
            // EnglishCommand and DefaultCommand both pass an empty key, so both end up loading
            // "en" through PickLanguage.
            get { return new MvxCommand(() => PickLanguage("")); }
        }

        public ICommand DefaultCommand
        {
            get { return new MvxCommand(() => PickLanguage(String.Empty)); }
        }

        /// <summary>
        /// The empty key stands for the English folder, "en", which the app loads at its start.
        /// </summary>
        private void PickLanguage(string which)
        {
            // A null key also loads "en", because IsNullOrEmpty treats null like the empty string.
            _builder.LoadResources(string.IsNullOrEmpty(which) ? "en" : which);
        }
    }
}
