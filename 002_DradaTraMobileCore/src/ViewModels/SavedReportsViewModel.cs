/*
 * Lists saved reports that have not been sent, wrapping each in an UnsentReportWrapper that also
 * holds this view model. The list is filled from the saved-reports service in the constructor. It
 * is then replaced whole each time a SavedReportsUnsentUpdated message arrives on the main thread.
 * Replacing the list also recomputes HasSavedReports. Each Language_ property fetches localised
 * text from TextSource on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MvvmCross.Plugins.Messenger;

using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class SavedReportsViewModel : BaseViewModel
    {
        private readonly IMvxMessenger _messenger;
        private readonly ISubmitReportService _submitReportService;
       
        /// <summary>
        /// Each text property returns the text stored under a key equal to its own name.
        /// </summary>
        public string Language_SavedReports_DeleteReport
        {
            get { return TextSource.GetText( "Language_SavedReports_DeleteReport" ); }
        }

        public string Language_SavedReports_NoSavedReports
        {
            get { return TextSource.GetText( "Language_SavedReports_NoSavedReports" ); }
        }

        public string Language_SavedReports_UnsentConfirm
        {
            get { return TextSource.GetText( "Language_SavedReports_UnsentConfirm" ); }
        }

        public string Language_SavedReports_SendAll
        {
            get { return TextSource.GetText( "Language_SavedReports_SendAll" ); }
        }

        public string Language_SendingOne
        {
            get { return TextSource.GetText( "Language_SendingOne" ); }
        }

        public string Language_SendingMultiple
        {
            get { return TextSource.GetText( "Language_SendingMultiple" ); }
        }
        
        public SavedReportsViewModel( IMvxMessenger messenger, ISavedReportsService savedReportsService, ISubmitReportService submitReportService )
        {
            _messenger = messenger;
            _submitReportService = submitReportService;

            // The MvvmCross messenger holds subscriptions through weak references by default, so
            // the token is kept in a field to keep this subscription alive for the view model's
            // lifetime.
            _savedReportsUnsentUpdated = messenger.SubscribeOnMainThread<SavedReportsUnsentUpdated>( SavedReportsUnsentUpdated );

            SavedReportsUnsent = ConvertUnsentReports( savedReportsService.SavedReportsUnsent );
        }

        private MvxSubscriptionToken _savedReportsUnsentUpdated;
        private IList<UnsentReportWrapper> _savedReportsUnsent;
        public IList<UnsentReportWrapper> SavedReportsUnsent
        {
            get { return _savedReportsUnsent; }              
            set
            {
                _savedReportsUnsent = value;
                RaisePropertyChanged( () => SavedReportsUnsent );
                // HasSavedReports is derived from the new list, so the assigned value must not be
                // null or Any() will throw.
                HasSavedReports = SavedReportsUnsent.Any();
            }
        }

        private bool _hasSavedReports;
        public bool HasSavedReports
        {
            get { return _hasSavedReports; }
            set
            {
                _hasSavedReports = value;
                RaisePropertyChanged( () => HasSavedReports );
            }
        }

        /// <summary>
        /// unsentReportId matches the Init parameter name of SavedReportInfoViewModel, which uses
        /// it to find the report in the global unsent list.
        /// </summary>
        public void ViewReportCommand( UnsentReport report )
        {
            ShowViewModel<SavedReportInfoViewModel>( new
                {
                    unsentReportId = report.UnsentReportId,
                    bubbleTipShowing = false
                } );
        }

        /// <summary>
        /// Convert the unsent reports into some wrapped version which allows us to hook into specifics per element.
        /// Particularly necessary as we track errors per item in a list.
        /// </summary>
        /// <param name="unsentReports"></param>
        /// <returns></returns>
        private IList<UnsentReportWrapper> ConvertUnsentReports( IEnumerable<UnsentReport> unsentReports )
        {
            return unsentReports.Select( u => new UnsentReportWrapper( u, this ) ).ToList();
        }

        private void SavedReportsUnsentUpdated( SavedReportsUnsentUpdated message )
        {
            // A new wrapper is created for every report in the message, so none of the previous
            // wrapper objects are reused.
            SavedReportsUnsent = ConvertUnsentReports( message.SavedReportsUnsent );
        }
    }
}
