/*
 * Base view model holding an observable list of languages that derived screens fill through
 * AddLanguages.
 */
using System.Collections.ObjectModel;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.ViewModels
{
    /// <summary>
    /// Holds the languages a settings screen offers.
    /// </summary>
    public class LanguageSettingsViewModel : BaseViewModel
    {
        public ObservableCollection<Language> Languages { get; } = new ObservableCollection<Language>();

        /// <summary>
        /// Appends without clearing, so calling it twice lists each language twice.
        /// </summary>
        protected void AddLanguages(Language[] languages)
        {
            foreach (var language in languages)
            {
                Languages.Add(language);
            }
        }
    }
}
