/*
 * Drives the published-reports screen. It fetches the user's published reports through the reports
 * service, keeps only those inside the chosen window of days, and wraps each one so that selecting
 * it comes back to SelectionCallback. NumberOfDays is the central state: every assignment filters
 * the service's PublishedReports list again through ParseReports and replaces the PublishedReports
 * property, which raises change notices for the header and empty-state strings. RefreshReports
 * sets LoadingData around the fetch and parses again afterwards. The profile commands validate the
 * stored email through the profile service before reloading or announcing a resent confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.ViewModels
{
    /// <summary>
    /// Implements the selection interface because ParseReports passes this instance to every
    /// ApiReportWrapper it creates.
    /// </summary>
    public class PublishedReportsViewModel : BaseViewModel, Abstract.IApiReportsSelection
    {
        #region Constructor

        /// <summary>
        /// Built from this instance, so by MvvmCross's naming convention the public methods ending
        /// in Command (refresh, resend and enter-email) are exposed through it for binding.
        /// </summary>
        public IMvxCommandCollection Commands { get; private set; }

        /// <summary>
        /// Injected dependencies: the messenger shows message boxes, and the profile objects answer
        /// the validation and email checks.
        /// </summary>
        private readonly IMvxMessenger _messenger;
        private readonly IProfile _profile;
        private readonly IPublishedReportsService _publishedReportsService;
        private readonly IProfileService _profileService; 

        /// <summary>
        /// Each text property looks up its own name in TextSource on every read, so renaming a
        /// property changes the key it fetches.
        /// </summary>
        public string Language_PublishedReports_ConfirmString => TextSource.GetText(nameof(Language_PublishedReports_ConfirmString));
        public string Language_PublishedReports_DayPlural => TextSource.GetText(nameof(Language_PublishedReports_DayPlural));
        public string Language_PublishedReports_DaySingular => TextSource.GetText(nameof(Language_PublishedReports_DaySingular));
        public string Language_PublishedReports_MyPublished30Days => TextSource.GetText(nameof(Language_PublishedReports_MyPublished30Days));
        public string Language_PublishedReports_MyPublished7Days => TextSource.GetText(nameof(Language_PublishedReports_MyPublished7Days));
        public string Language_PublishedReports_MyPublished90Days => TextSource.GetText(nameof(Language_PublishedReports_MyPublished90Days));
        /// <summary>
        /// Uses a literal key rather than nameof, so this key does not follow a rename of the
        /// property.
        /// </summary>
        public string Language_PublishedReports_MyPublishedReports => TextSource.GetText("Language_PublishedReports_MyPublishedReports");
        public string Language_PublishedReports_MyPublishedToday => TextSource.GetText(nameof(Language_PublishedReports_MyPublishedToday));
        public string Language_PublishedReports_NoAssignedReports => TextSource.GetText(nameof(Language_PublishedReports_NoAssignedReports));
        public string Language_PublishedReports_NoPublishedReports => TextSource.GetText(nameof(Language_PublishedReports_NoPublishedReports));
        public string Language_PublishedReports_NoPublishedReportsExtended => TextSource.GetText(nameof(Language_PublishedReports_NoPublishedReportsExtended));
        public string Language_PublishedReports_NoPublishedReportsExtendedPlural => TextSource.GetText(nameof(Language_PublishedReports_NoPublishedReportsExtendedPlural));
        public string Language_PublishedReports_ForOldReports => TextSource.GetText(nameof(Language_PublishedReports_ForOldReports));
        public string Language_PublishedReports_NoReportsAssignedToMe => TextSource.GetText(nameof(Language_PublishedReports_NoReportsAssignedToMe));
        public string Language_PublishedReports_PublishedReportsTitle => TextSource.GetText(nameof(Language_PublishedReports_PublishedReportsTitle));
        public string Language_PublishedReports_ReportsAssignedToMeDefault => TextSource.GetText(nameof(Language_PublishedReports_ReportsAssignedToMeDefault));
        public string Language_PublishedReports_RetrievingReports => TextSource.GetText(nameof(Language_PublishedReports_RetrievingReports));
        public string Language_PublishedReports_SevenDays => TextSource.GetText(nameof(Language_PublishedReports_SevenDays));
        public string Language_PublishedReports_ThirtyDays => TextSource.GetText(nameof(Language_PublishedReports_ThirtyDays));
        public string Language_PublishedReports_Today => TextSource.GetText(nameof(Language_PublishedReports_Today));
        public string Language_PublishedReports_EnterEmailToViewPublished => TextSource.GetText(nameof(Language_PublishedReports_EnterEmailToViewPublished));
        public string Language_PublishedReports_UnconfirmedIntro => TextSource.GetText(nameof(Language_PublishedReports_UnconfirmedIntro));
        public string Language_PublishedReports_UnconfirmedResend => TextSource.GetText(nameof(Language_PublishedReports_UnconfirmedResend));
        public string Language_PublishedReports_UnconfirmedRefresh => TextSource.GetText(nameof(Language_PublishedReports_UnconfirmedRefresh));
        public string Language_PublishedReports_ResendButtonText => TextSource.GetText(nameof(Language_PublishedReports_ResendButtonText));
        public string Language_PublishedReports_RefreshButtonText => TextSource.GetText(nameof(Language_PublishedReports_RefreshButtonText));
        public string Language_PublishedReports_EnterEmail => TextSource.GetText(nameof(Language_PublishedReports_EnterEmail));
        public string Language_PublishedReports_ConfirmationEmailResent => TextSource.GetText(nameof(Language_PublishedReports_ConfirmationEmailResent));
        public string Language_PublishedReports_ProblemLoading => TextSource.GetText(nameof(Language_PublishedReports_ProblemLoading));

        public PublishedReportsViewModel(IMvxMessenger messenger,
            IConfiguration configuration, IProfile profile,
            IPublishedReportsService publishedReportsService, IProfileService profileService)
        {
            _messenger = messenger;
            _profile = profile;
            _publishedReportsService = publishedReportsService;
            _profileService = profileService;

            // Commands are built before Setup runs, so bindings can find them while the first
            // fetch is still in progress.
            Commands = new MvxCommandCollectionBuilder().BuildCollectionFor(this);

            // Setup runs before NumberOfDays is assigned, so its fetch starts first. The
            // NumberOfDays assignment below then parses whatever the service already holds, and
            // LoadingData stays true until the fetch parses again when it completes.
            Setup();

            ShowNinetyDays = configuration.ShowNinetyDays;
            // The default window is seven days when the ninety-day option is shown, and one day
            // otherwise.
            NumberOfDays = ShowNinetyDays ? ENumberOfDays.Seven : ENumberOfDays.One;
        }

        #endregion

        #region Properties

        private IList<IListEntryWrapper> _publishedReports;
        /// <summary>
        /// The setter also raises DataString and NoReportString, because both are computed from
        /// this list on each read.
        /// </summary>
        public IList<IListEntryWrapper> PublishedReports
        {
            get { return _publishedReports; }
            set
            {
                _publishedReports = value;
                RaisePropertyChanged(() => PublishedReports);
                RaisePropertyChanged(() => DataString);
                RaisePropertyChanged(() => NoReportString);
            }
        }

        /// <summary>
        /// Both values are recomputed on each read but raise no notice themselves; Setup and
        /// RefreshProfileCommand raise them explicitly.
        /// </summary>
        public bool ShowReports => _profile.IsPageProfileValidated();
        public bool EmailEntered => _profile.IsPageProfileEmailWellFormed();

        public string DataString
        {
            get
            {
                // An empty list, or a window that matches no case, falls back to the plain title.
                // For example, with three reports in the seven-day window, MyPublished7Days is
                // formatted with 3.
                if (PublishedReports.Any())
                {
                    switch (NumberOfDays)
                    {
                        case ENumberOfDays.One:
                            return string.Format(Language_PublishedReports_MyPublishedToday, PublishedReports.Count);
                        case ENumberOfDays.Seven:
                            return string.Format(Language_PublishedReports_MyPublished7Days, PublishedReports.Count);
                        case ENumberOfDays.Thirty:
                            return string.Format(Language_PublishedReports_MyPublished30Days, PublishedReports.Count);
                        case ENumberOfDays.Ninety:
                            return string.Format(Language_PublishedReports_MyPublished90Days, PublishedReports.Count);
                    }
                }

                return Language_PublishedReports_PublishedReportsTitle;
            }
        }

        public string NoReportString
        {
            get
            {
                // The checks run in order: an unvalidated profile wins first, then a list that
                // IsNull flags, which ParseReports produces when the service holds no list, and
                // only then the window-specific empty text.
                if (!_profile.IsPageProfileValidated())
                    return Language_PublishedReports_ConfirmString;

                if (PublishedReports.IsNull())
                    return Language_PublishedReports_ProblemLoading;

                switch (NumberOfDays)
                {
                    case ENumberOfDays.One:
                        return Language_PublishedReports_NoPublishedReportsExtended;
                    case ENumberOfDays.Seven:
                        // The arguments are the enum's integer value (the same number ParseReports
                        // subtracts as days), the plural day word, and a suffix. The suffix is
                        // empty for seven days, and the thirty- and ninety-day windows append
                        // ForOldReports.
                        return string.Format(Language_PublishedReports_NoPublishedReportsExtendedPlural,
                            (int)_numberOfDays, Language_PublishedReports_DayPlural, string.Empty);
                    case ENumberOfDays.Thirty:
                        return string.Format(Language_PublishedReports_NoPublishedReportsExtendedPlural,
                            (int)_numberOfDays, Language_PublishedReports_DayPlural, Language_PublishedReports_ForOldReports);
                    case ENumberOfDays.Ninety:
                        return string.Format(Language_PublishedReports_NoPublishedReportsExtendedPlural,
                            (int)_numberOfDays, Language_PublishedReports_DayPlural, Language_PublishedReports_ForOldReports);
                    default:
                        return Language_PublishedReports_NoPublishedReportsExtended;
                }
            }
        }

        private bool _loadingData;
        public bool LoadingData
        {
            get { return _loadingData; }
            set
            {
                // Notifies only on a real change, and refreshes DataString too so the header can
                // follow the loading state.
                if (_loadingData != value)
                {
                    _loadingData = value;

                    RaisePropertyChanged(() => LoadingData);
                    RaisePropertyChanged(() => DataString);
                }
            }
        }

        private ENumberOfDays _numberOfDays;
        public ENumberOfDays NumberOfDays
        {
            get { return _numberOfDays; }
            set
            {
                // There is no equality check, so assigning the same value still filters again and
                // raises a notice.
                _numberOfDays = value;
                ParseReports();
                RaisePropertyChanged(() => NumberOfDays);
            }
        }

        private bool _showNinetyDays;
        public bool ShowNinetyDays
        {
            get { return _showNinetyDays; }
            set
            {
                _showNinetyDays = value; RaisePropertyChanged(() => ShowNinetyDays);
            }
        }

        #endregion

        #region Methods

        private void ParseReports()
        {
            // A null service list becomes a NullList rather than null. This keeps DataString's Any
            // call working and lets NoReportString show the loading-problem text.
            if (_publishedReportsService.PublishedReports.IsNull())
            {
                PublishedReports = new NullList<IListEntryWrapper>();
            }
            else
            {
                // The cutoff is midnight UTC today minus the window's day count, and the
                // comparison is strictly greater-than. For One, the cutoff is midnight at the
                // start of the previous UTC day, so reports recorded after that moment are kept.
                var compareDate = DateTime.UtcNow.Date.AddDays((int)NumberOfDays * -1.0);

                // Each kept report is wrapped with this view model as its selection handler.
                // ToList produces a new list on every parse, so the setter always replaces the
                // bound list.
                PublishedReports = _publishedReportsService.PublishedReports
                    .Where(u => u.DateTimeRecorded > compareDate)
                    .Select<ApiReport, IListEntryWrapper>(pr => new ApiReportWrapper(pr, this)).ToList();
            }
        }

        private async Task RefreshReports()
        {
            // Set before the await so the view shows the retrieving state while the service call
            // is pending.
            LoadingData = true;
            await _publishedReportsService.GetPublishedReports();
            ParseReports();
            // Cleared only once the fetch is over; a NumberOfDays change meanwhile leaves it set.
            LoadingData = false;
        }

        #endregion

        #region Command Callback

        public void Setup()
        {
            // Not awaited: RefreshReports runs up to its first await and returns. The notices
            // below therefore fire before the fetch completes.
            RefreshReports();

            RaisePropertyChanged(() => EmailEntered);
            RaisePropertyChanged(() => ShowReports);
        }

        /// <summary>
        /// Selection handler for the wrappers built in ParseReports. It opens ReportInfoViewModel
        /// flagged as a published report rather than a nearby one.
        /// </summary>
        public void SelectionCallback(ApiReport apiReport)
        {
            // Reports open from the published list, identified by id together with pin.
            ShowViewModel<ReportInfoViewModel>(new
            {
                reportId = apiReport.Id,
                pinNumber = apiReport.Pin,
                nearbyReport = false,
                publishedReport = true
            });
        }

        /// <summary>
        /// async void, so callers cannot await it. It validates the stored email without sending a
        /// mail, starts a reload without waiting, and re-raises ShowReports so a newly confirmed
        /// profile reveals the list.
        /// </summary>
        public async void RefreshProfileCommand()
        {
            await _profileService.Validate(_profile.PageProfile.Email, ESendValidationEmail.DontSend, false);
            RefreshReports();
            RaisePropertyChanged(() => ShowReports);
        }

        public async void ResendEmailCommand()
        {
            // AlwaysSend requests a fresh confirmation email. The message box is published only
            // after the validation call finishes.
            await _profileService.Validate(_profile.PageProfile.Email, ESendValidationEmail.AlwaysSend, false);
            _messenger.Publish(new MessageBoxMessage(this, Language_PublishedReports_ConfirmationEmailResent));
        }

        public void EnterEmailAddressCommand()
        {
            // Opens the profile screen, where the email address that EmailEntered checks is
            // entered.
            ShowViewModel<ProfileViewModel>();
        }

        #endregion
    }
}
