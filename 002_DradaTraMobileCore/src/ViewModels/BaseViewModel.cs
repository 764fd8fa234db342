/*
 * Base class for the app's view models, supplying localized strings, advert commands and shared
 * busy and advert state. Screen-specific texts come from a binder keyed by the concrete class
 * name, and shared texts come from a "General" binder, both under the "Lcs" namespace. The
 * two-argument constructor loads the text resources before any of these texts are read, while
 * subclasses that use the parameterless one depend on resources loaded elsewhere. The advert
 * commands resolve IAdvertService only when they run and write the chosen advert into Advert,
 * whose change notification updates bound views.
 */
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Adverts;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Plugins.JsonLocalization;

namespace DradaTra.Mobile.Core.ViewModels
{
    public abstract class BaseViewModel : MvxViewModel
    {
        protected BaseViewModel()
        {
        }

        protected BaseViewModel(IMvxTextProviderBuilder builder, IConfiguration configuration) : this()
        {
            PickLanguage(builder, configuration);
        }

        /// <summary>
        /// Virtual so a subclass can replace the page title; the key is the same for every class,
        /// but TextSource resolves it within the subclass's own text set.
        /// </summary>
        public virtual string Language_PageTitle => TextSource.GetText("Language_PageTitle");
        public string Language_PageTitle_Short => TextSource.GetText("Language_PageTitle_Short");
        public string Language_Ok => GeneralTextSource.GetText("Language_Ok");
        public string Language_Cancel => GeneralTextSource.GetText("Language_Cancel");
        public string Language_On => GeneralTextSource.GetText("Language_On");
        public string Language_Off => GeneralTextSource.GetText("Language_Off");
        public string Language_Yes => GeneralTextSource.GetText("Language_Yes");
        public string Language_No => GeneralTextSource.GetText("Language_No");
        public string Language_Maybe => GeneralTextSource.GetText("Language_Maybe");
        public string Language_NotNow => GeneralTextSource.GetText("Language_NotNow");
        public string Language_Next => GeneralTextSource.GetText("Language_Next");
        public string Language_Previous => GeneralTextSource.GetText("Language_Previous");
        public string Language_Load => GeneralTextSource.GetText("Language_Load");
        public string Language_Save => GeneralTextSource.GetText("Language_Save");
        public string Language_Done => GeneralTextSource.GetText("Language_Done");
        public string Language_Details => GeneralTextSource.GetText("Language_Details");
        public string Language_Update => GeneralTextSource.GetText("Language_Update");
        public string Language_Nudge => GeneralTextSource.GetText("Language_Nudge");
        public string Language_Confirm => GeneralTextSource.GetText("Language_Confirm");
        public string Language_Confirmed => GeneralTextSource.GetText("Language_Confirmed");
        public string Language_Validate => GeneralTextSource.GetText("Language_Validate");
        public string Language_Validated => GeneralTextSource.GetText("Language_Validated");
        public string Language_NoInternet => GeneralTextSource.GetText("Language_NoInternet");
        public string Language_MoreOnMyCity => GeneralTextSource.GetText("Language_MoreOnMyCity");
        public string Language_NearbyReports_CannotDownloadData => GeneralTextSource.GetText("Language_NearbyReports_CannotDownloadData");
        public string Language_NearbyReports_RelatedTitle => GeneralTextSource.GetText("Language_NearbyReports_RelatedTitle");

        /// <summary>
        /// Built anew on each read; because GetType() returns the runtime type, a
        /// CommunityCleanUpsViewModel looks up its texts under "CommunityCleanUpsViewModel", not
        /// under "BaseViewModel".
        /// </summary>
        public IMvxLanguageBinder TextSource => new MvxLanguageBinder("Lcs", GetType().Name);
        public IMvxLanguageBinder GeneralTextSource => new MvxLanguageBinder("Lcs", "General");

        public void PickLanguage(IMvxTextProviderBuilder builder, IConfiguration configuration)
        {
            // The folder always starts with "en/"; for example, a LanguageFolder of "x" loads
            // "en/x".
            var folder = $"en/{configuration.LanguageFolder}";
            builder.LoadResources(folder);
        }

        /// <summary>
        /// Public pass-through so code that holds the view model, not only subclasses, can send a
        /// presentation hint.
        /// </summary>
        public void SetPresentation(MvxPresentationHint hint)
        {
            ChangePresentation(hint);
        }

        /// <summary>
        /// Each read of a command property returns a new command; the service is resolved from the
        /// Mvx container when the command executes, so it need not be registered when the view
        /// model is built.
        /// </summary>
        public MvxAsyncCommand<Advert> AdvertClickedCommand => new MvxAsyncCommand<Advert>(
            async advert => await Mvx.Resolve<IAdvertService>().AdvertClickedAsync(advert));

        public MvxAsyncCommand<Advert> AdvertShownCommand => new MvxAsyncCommand<Advert>(
            async advert => await Mvx.Resolve<IAdvertService>().AdvertShownAsync(advert));

        public MvxCommand<AdvertProcess> RefreshAdvertForProcessCommand => new MvxCommand<AdvertProcess>(process =>
        {
            var service = Mvx.Resolve<IAdvertService>();
            Advert = service.GetAdvert(process);
        });

        /// <summary>
        /// Picks an advert by the concrete view model type, so each screen subclass gets its own
        /// advert without passing any argument.
        /// </summary>
        public MvxCommand RefreshAdvertForViewModelCommand => new MvxCommand(() =>
        {
            var service = Mvx.Resolve<IAdvertService>();
            Advert = service.GetAdvert(GetType());
        });

        private Advert _advert;
        public Advert Advert
        {
            get { return _advert; }
            set
            {
                // PropertyChanged is raised on every assignment, even when the value has not
                // changed.
                _advert = value; 
                RaisePropertyChanged(() => Advert);
            }
        }


        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value; 
                RaisePropertyChanged(() => IsBusy);
            }
        }
    }
}
