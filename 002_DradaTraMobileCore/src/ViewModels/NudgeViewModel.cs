/*
 * Lets the user send a short nudge text about one report and shows the outcome as a toast. Init
 * must receive the report id before SendNudgeCommand runs, because the send uses that id together
 * with the current NudgeText. The constructor fills NudgeText and Description with localized
 * defaults, which the view can then change through the bound properties. On success the view model
 * publishes a success toast and returns to the previous view; on failure it stays on this screen
 * and shows the invalid-reply toast.
 */
using System;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Navigation;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class NudgeViewModel : BaseViewModel
    {
        private readonly IReportService _reportService;
        private readonly IConfiguration _configuration;
        private readonly IMvxMessenger _messenger;

        private Guid _reportId;
        private string _nudgeText;
        private string _description;

        /// <summary>
        /// Built by MvvmCross convention from this view model's public command methods, so
        /// SendNudgeCommand is exposed to the view through this collection.
        /// </summary>
        public IMvxCommandCollection Commands { get; private set; }
        
		public string Language_Button
		{
			get { return TextSource.GetText("Language_Button"); }
		}
		
		public string Language_Instructions
		{
			get { return TextSource.GetText("Language_Instructions"); }
		}
		
		public string Language_DefaultText
		{
			get { return TextSource.GetText("Language_DefaultText"); }
		}
		
		public string Language_InvalidReply
		{
			get { return TextSource.GetText("Language_InvalidReply"); }
		}
		
		public string Language_Success
		{
			get { return TextSource.GetText("Language_Success"); }
		}
		

        /// <summary>
        /// Stores the report id passed in by navigation; SendNudgeCommand reads it later.
        /// </summary>
        public void Init(Guid reportId)
        {
            _reportId = reportId;
        }

        public NudgeViewModel(
            IReportService reportService,
            IConfiguration configuration,
            IMvxMessenger messenger)
        {
            _reportService = reportService;
            _configuration = configuration;
            _messenger = messenger;
            Commands = new MvxCommandCollectionBuilder().BuildCollectionFor(this);

            // The instruction text goes into Description and the default text into NudgeText, so
            // the entry field starts filled and the user edits from there.
            Description = Language_Instructions;
            NudgeText = Language_DefaultText;

        }
        public string NudgeText
        {
            get { return _nudgeText; }
            set
            {
                _nudgeText = value;
                RaisePropertyChanged(() => NudgeText);
            }
        }
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }
        public async Task SendNudgeCommand()
        {
            // Sends whatever NudgeText holds at this moment, including the default text if the
            // user never changed it; only the boolean from the service picks the branch.
            if (await _reportService.SendNudge(_reportId, NudgeText))
            {

                _messenger.Publish(new ToastMessage(this, Language_Success));

                ChangePresentation(new BackToPreviousView());
            }
            else
            {
                _messenger.Publish(new ToastMessage(this, Language_InvalidReply));
            }
        }

    }
}
