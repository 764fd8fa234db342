/*
 * The view model behind the screen where a finished report is reviewed and then sent. The
 * constructor builds the command collection, forwards address changes from the shared progress
 * report, and runs Validate so that errors, warnings and Valid are set before the view first
 * binds. Validate runs a fixed set of rules plus one rule per mandatory extra question. It sorts
 * the issues they return into errors and warnings, then refreshes the fields that read from the
 * progress report and the profile. SendNowCommand saves the report and marks it cleared to send.
 * With a video it awaits the upload, showing progress and allowing cancellation; otherwise it
 * starts the upload in the background and leaves the screen at once. SendLaterCommand only saves
 * the report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Adverts;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.DataModels.Validation;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Navigation;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class SendViewModel : BaseViewModel
    {
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Built by the MvvmCross collection builder by reflecting over this view model's members.
        /// </summary>
        public IMvxCommandCollection Commands { get; private set; }
        private readonly IGlobal _global;
        private readonly IProfile _profile;
        private readonly IConfiguration _configuration;
        private readonly IProgressReport _progressReport;
        private readonly ISavedReportsService _savedReportsService;
        private readonly ISubmitReportService _submitReportService;

        public SendViewModel(IMvxMessenger messenger, IGlobal global, IProfile profile, IConfiguration configuration, IProgressReport progressReport, ISavedReportsService savedReportsService, ISubmitReportService submitReportService)
        {
            _messenger = messenger;
            _global = global;
            _profile = profile;
            _configuration = configuration;
            _progressReport = progressReport;
            _savedReportsService = savedReportsService;
            _submitReportService = submitReportService;
            Commands = new MvxCommandCollectionBuilder().BuildCollectionFor(this);

            // Address is computed from ResolvedAddress, so the view must be told when the progress
            // report finishes resolving it.
            _progressReport.PropertyChanged += _progressReport_PropertyChanged;

            // Runs before any binding so the lists and the Valid flag are never null when the view
            // first reads them.
            Validate();
        }

        private void _progressReport_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only ResolvedAddress is forwarded here; other progress report fields reach the view
            // through the refresh at the end of Validate.
            if (e.PropertyName == nameof(_progressReport.ResolvedAddress)){
                RaisePropertyChanged(() => Address);
            }
        }

        private bool _valid;

        public bool Valid
        {
            get { return _valid;}
            set
            {
                _valid = value;
                RaisePropertyChanged(() => Valid);
            }
        }
        
        private IList<ReportError> _errors;
        public IList<ReportError> Errors
        {
            get { return _errors; }
            set
            {
                _errors = value; 
                RaisePropertyChanged(() => Errors);
            }
        }

        private IList<ReportWarning> _warnings;
        public IList<ReportWarning> Warnings
        {
            get { return _warnings; }
            set
            {
                _warnings = value; 
                RaisePropertyChanged(() => Warnings);
            }
        }
        
        /// <summary>
        /// True when there is a video even if no images were taken, or when at least one image
        /// exists.
        /// </summary>
        public bool HasImage { get { return (Video != null || Images.Any()); } }

        /// <summary>
        /// These pass-through properties read the progress report on every get and cache nothing,
        /// so raising their names is enough to refresh the view.
        /// </summary>
        public IList<byte[]> Images { get { return _progressReport.Images; } }
        public Video Video { get { return _progressReport.Video; } }
        public string Category { get { return _progressReport.Display_Category; } }
        public string Description { get { return _progressReport.Description; } }
        public string Email
        {
            get
            {
                // When the profile email is not well formed, the field shows the localized prompt
                // instead, so it doubles as a hint.
                return _profile.IsPageProfileEmailWellFormed() ? _profile.PageProfile.Email : Language_EnterValidEmail;
            }
        }
        public string Address
        {
            get
            {
                // ResolvedAddress has three states: null means resolution is still running, an
                // empty string means it finished with no result, and any other value is shown as
                // is.
                if (_progressReport.ResolvedAddress == null)
                {
                    return "Loading...";
                }
                return _progressReport.ResolvedAddress == string.Empty ? "Unknown Address" : _progressReport.ResolvedAddress;
            }
        }
        public bool IsReportUpdate { get { return _progressReport.IsReportUpdate; } }

        public bool HasCurrentImage
        {
            get { return CurrentImage != null; }
        }

        private byte[] _currentImage;
        /// <summary>
        /// Holds the bytes chosen through ShowImageCommand. The setter also raises HasCurrentImage,
        /// because that property is derived from this one and has no setter of its own.
        /// </summary>
        public byte[] CurrentImage
        {
            get
            {
                return _currentImage;
            }
            set
            {
                _currentImage = value;
                RaisePropertyChanged(() => CurrentImage);
                RaisePropertyChanged(() => HasCurrentImage);
            }
        }

        private bool _showVideo;
        public bool ShowVideo
        {
            get
            {
                return _showVideo;
            }
            set
            {
                _showVideo = value;
                RaisePropertyChanged(() => ShowVideo);
            }
        }

        private bool _showSending;

        /// <summary>
        /// Set to true only while a video report is being awaited in SendNowCommand; the catch
        /// block sets it back to false.
        /// </summary>
        public bool ShowSending
        {
            get { return _showSending; }
            set
            {
                _showSending = value;
                RaisePropertyChanged(() => ShowSending);
                
            }
        }
        private int _sendPercentageComplete;

        /// <summary>
        /// Written by the Progress&lt;int&gt; callback during a video send. Progress&lt;T&gt; posts
        /// to the synchronization context it was created on, so updates arrive on the thread that
        /// ran the command.
        /// </summary>
        public int SendPercentageComplete
        {
            get { return _sendPercentageComplete; }
            set
            {
                _sendPercentageComplete = value;
                RaisePropertyChanged(() => SendPercentageComplete);
            }
        }

        /// <summary>
        /// Rebuilds both lists from scratch on each call, so an issue that has been resolved
        /// disappears once Validate runs again.
        /// </summary>
        public void Validate()
        {
            var errors = new List<ReportError>(0);
            var warnings = new List<ReportWarning>(0);

            // The order of the rules in this list is the order in which their messages appear in
            // Errors and Warnings.
            var rules = new List<IReportValidationRule>
            {
                new ProfileNeedsEmail(_profile, Language_EnterValidEmail),
                new ReportNeedsCategory(_progressReport, Language_SelectCategory),
                new ReportCategoryNotForCurrentLocation(_progressReport, Language_WrongCategoryAuthority),
                new ReportNeedsLocation(_progressReport, Language_EnterLocation),
                new ReportShouldHaveDescription(_progressReport, _configuration, Language_EnterDescription, Language_EnterDescriptionOptional),
                new ReportShouldHaveImage(_progressReport, Language_AddAnImage),
                new ReportVideoTooLong(_progressReport, Language_VideoTooLong)
            };

            // The null-conditional chain means a missing report, category or question list adds no
            // extra rules, and so does a category with no mandatory questions.
            var mandatoryQuestions = _progressReport?.Category?.Questions?.Where(q => q.Mandatory)?.ToList();
            if (mandatoryQuestions != null)
            {
                foreach (var mandatoryQuestion in mandatoryQuestions)
                {
                    // Each mandatory question gets its own rule with the same message text. For
                    // example, three unanswered mandatory questions yield three issues that all
                    // read the same.
                    rules.Add(new ExtraQuestionIsMandatory(mandatoryQuestion, _progressReport.Answers, Language_CompleteExtraQuestions));
                }
            }

            foreach (var rule in rules)
            {
                // A passing rule returns null, and null fails both type tests below, so nothing is
                // recorded for it.
                var issue = rule.CheckForIssue();
                if (issue is ReportError)
                {
                    errors.Add(issue as ReportError);
                }
                if (issue is ReportWarning)
                {
                    warnings.Add(issue as ReportWarning);
                }
            }

            Errors = errors;
            Warnings = warnings;

            // Only errors clear Valid: zero errors with any number of warnings still leaves Valid
            // true.
            Valid = !Errors.Any();

            // These fields may have changed on other screens before Validate was called, and the
            // view only rereads them when told.
            RaisePropertyChanged(() => Images);
            RaisePropertyChanged(() => Category);
            RaisePropertyChanged(() => Description);
            RaisePropertyChanged(() => Email);
            RaisePropertyChanged(() => Address);
        }

        /// <summary>
        /// Does nothing unless a video send is in flight, because the token source exists only
        /// between its creation and the finally block below.
        /// </summary>
        public MvxCommand CancelSendNowCommand
        {
            get
            {
                return _cancelSendNowCommand ?? (_cancelSendNowCommand = new MvxCommand(() =>
                    {
                        if (_sendCancellationTokenSource != null)
                        {
                            _sendCancellationTokenSource.Cancel();
                        }
                    }));
            }
        }

        private CancellationTokenSource _sendCancellationTokenSource;

        public MvxAsyncCommand SendNowCommand
        {
            get
            {
                return _sendNowCommand ?? (_sendNowCommand = new MvxAsyncCommand(async () =>
                {
                    // The guard stops a second tap from saving and sending the same report twice;
                    // IsBusy is cleared only after navigation or after a failed send.
                    if (IsBusy) return;
                    IsBusy = true;

                    // The report is saved before any send begins, so it remains stored even if the
                    // upload fails or is cancelled.
                    var ur = _savedReportsService.AddSavedReport(_progressReport);
                    ur.ClearedToSend = true;
                    
                    _messenger.Publish(new ToastMessage(this, Language_SendingOne));
                   
                    if (Video != null)
                    {
                        SendPercentageComplete = 0;

                        ShowSending = true;
                        // Created here, on the command's thread, so each percentage reported by
                        // the service is posted back to that thread before it updates the bound
                        // value.
                        var progress = new Progress<int>(percentageComplete => { SendPercentageComplete = percentageComplete; });

                        _sendCancellationTokenSource = new CancellationTokenSource();

                        try
                        {
                            await _submitReportService.SendReport(ur, progress, _sendCancellationTokenSource.Token);
                        }
                        catch (Exception e)
                        {
                            // Cancelling through the token surfaces as OperationCanceledException
                            // and gets a fixed English text. Any other failure gets the localized
                            // message for a report that can't be sent.
                            var toastMessage = new ToastMessage(this, e is OperationCanceledException ? "Report sending cancelled." : Language_SaveLaterInstructions_Cant);
                            _messenger.Publish(toastMessage);

                            ShowSending = false;
                            SendPercentageComplete = 0;

                            // A cancelled or failed send leaves the user on this screen with the
                            // report still saved, and clears IsBusy so another attempt is possible.
                            IsBusy = false;
                            return;
                        }
                        finally
                        {
                            // The finally block also runs when the catch block returns, so the
                            // source is cleared after success, failure and cancellation alike.
                            _sendCancellationTokenSource = null;
                        }
                        // Keeps the finished progress on screen for two seconds before the
                        // navigation below.
                        await Task.Delay(2000);
                    }
                    else
                    {
                        // The progress callback discards its updates. The token comes from a
                        // source that is not kept, so nothing can cancel this send.
                        var progress = new Progress<int>(percentageComplete => { });
                        var cancellationToken = new CancellationTokenSource().Token;
                        // Not awaited, so navigation happens immediately; this command neither
                        // waits for the send nor sees its result.
                        Task.Run(async () => await _submitReportService.SendReport(ur, progress, cancellationToken));
                    }
                    
                    // Only a successful send passes AdvertProcess.SentReport; the other exits from
                    // this screen use the hint without an argument.
                    ChangePresentation(new BackToWelcomeHint(AdvertProcess.SentReport));

                    IsBusy = false;
                }));
            }
        }
        
        public MvxCommand SendLaterCommand
        {
            get
            {
                return _sendLaterCommand ?? (_sendLaterCommand = new MvxCommand(() =>
                {
                    // Checks IsBusy so it cannot run during a video send. It does not set IsBusy
                    // itself, because it has no asynchronous work.
                    if (IsBusy) return;
                    
                    _savedReportsService.AddSavedReport(_progressReport);
                    
                    _messenger.Publish(new ToastMessage(this, Language_ReportSaved));
                    
                    ChangePresentation(new BackToWelcomeHint());
                }));
            }
        }

        /// <summary>
        /// Leaves for the welcome screen without saving the report.
        /// </summary>
        public void ResetReportCommand()
        {
            ChangePresentation(new BackToWelcomeHint());
        }

        /// <summary>
        /// A new command is created on every get. With a video, index 0 is the video and index n
        /// maps to Images[n - 1]. With a video and two images, index 2 shows Images[1], while index
        /// 3 fails the check (2 &gt;= 3) and does nothing.
        /// </summary>
        public MvxCommand<int> ShowImageCommand
        {
            get
            {
                return new MvxCommand<int>(index =>
                {
                    if (IsBusy) return;

                    if (Video != null)
                    {
                        //if we have a video, the video is the first
                        if (index == 0)
                        {
                            ShowVideo = true;
                        }
                        else if (Images.Count >= index)
                        {
                            CurrentImage = Images[index - 1];
                        }
                    }
                    else
                    {
                        // Without a video, indexes map directly. With two images, index 1 shows
                        // Images[1], and index 2 fails the check (2 >= 3) and is ignored.
                        if (Images.Count >= (index + 1))
                        {
                            CurrentImage = Images[index];
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Backing fields for the commands that are created lazily and reused; ShowImageCommand has
        /// no backing field.
        /// </summary>
        private MvxCommand _cancelSendNowCommand;
        private MvxAsyncCommand _sendNowCommand;
        private MvxCommand _sendLaterCommand;

        #region Language

        /// <summary>
        /// Each property in this region looks up localized text by a key equal to its own name on
        /// every read. Several of them become the messages of the rules in Validate.
        /// </summary>
        public string Language_AbortConfirm
        {
            get { return TextSource.GetText("Language_AbortConfirm"); }
        }

        public string Language_AbortConfirmTitle
        {
            get { return TextSource.GetText("Language_AbortConfirmTitle"); }
        }

        public string Language_AbortReport
        {
            get { return TextSource.GetText("Language_AbortReport"); }
        }

        public string Language_AddAnImage
        {
            get { return TextSource.GetText("Language_AddAnImage"); }
        }
        
        public string Language_EnterDescription
        {
            get { return TextSource.GetText("Language_EnterDescription"); }
        }
        
        public string Language_EnterDescriptionOptional
        {
            get { return TextSource.GetText("Language_EnterDescriptionOptional"); }
        }
        
        public string Language_EnterLocation
        {
            get { return TextSource.GetText("Language_EnterLocation"); }
        }

        public string Language_EnterValidEmail
        {
            get { return TextSource.GetText("Language_EnterValidEmail"); }
        }

        public string Language_ErrorIntroduction
        {
            get { return TextSource.GetText("Language_ErrorIntroduction"); }
        }
        
        public string Language_SaveLaterInstructions_Wont
        {
            get { return TextSource.GetText("Language_SaveLaterInstructions_Wont"); }
        }

        public string Language_SaveLaterInstructions_Cant
        {
            get { return TextSource.GetText("Language_SaveLaterInstructions_Cant"); }
        }

        public string Language_SelectCategory
        {
            get { return TextSource.GetText("Language_SelectCategory"); }
        }

        public string Language_SendLater
        {
            get { return TextSource.GetText("Language_SendLater"); }
        }

        public string Language_SendNow
        {
            get { return TextSource.GetText("Language_SendNow"); }
        }


        public string Language_Errors
        {
            get { return TextSource.GetText("Language_Errors"); }
        }

        public string Language_Warnings
        {
            get { return TextSource.GetText("Language_Warnings"); }
        }

        public string Language_ReadyToSend
        {
            get { return TextSource.GetText("Language_ReadyToSend"); }
        }



        public string Language_SubmissionCancelled
        {
            get { return TextSource.GetText("Language_SubmissionCancelled"); }
        }

        public string Language_SendingOne
        {
            get { return TextSource.GetText("Language_SendingOne"); }
        }
        
        public string Language_SendingMultiple
        {
            get { return TextSource.GetText("Language_SendingMultiple"); }
        }

        public string Language_ReportSaved
        {
            get { return TextSource.GetText("Language_ReportSaved"); }
        }

        public string Language_WrongCategoryAuthority
        {
            get { return TextSource.GetText("Language_WrongCategoryAuthority"); }
        }
        public string Language_VideoTooLong
        {
            get { return TextSource.GetText("Language_VideoTooLong"); }
        }

        public string Language_CompleteExtraQuestions
        {
            get { return TextSource.GetText("Language_CompleteExtraQuestions"); }
        }

        #endregion
    }
}
