/*
 * Acts as a shared view model that turns messenger traffic into user feedback and holds the list
 * of saved reports. Toast messages and report send results go straight to the toast handler.
 * Message box messages are queued until AppLoaded becomes true and are then handed to the message
 * box handler in arrival order. The saved report list announces its own changes so that bindings
 * to it and to the unsent view refresh, while the unsent and sending views are filtered copies
 * rebuilt on each read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DradaTra.Mobile.Core.Infrastructure;
using DradaTra.Mobile.Core.Messages;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.DataModels
{
    public class Global : MvvmCross.Core.ViewModels.MvxViewModel, IGlobal 
    {
        private readonly IMvxMessenger _messenger;
        private readonly IToastHandler _toastHandler;
        private readonly IMessageBoxHandler _messageBoxHandler;
        /// <summary>
        /// The subscription tokens are kept in fields because the MvvmCross messenger holds
        /// subscriptions weakly by default, and a dropped token lets its subscription be removed.
        /// </summary>
        private MvxSubscriptionToken _sendReportSuccessful;
        private MvxSubscriptionToken _sendReportUnsuccessful;
        private MvxSubscriptionToken _toast;
        private MvxSubscriptionToken _messageBoxToken;

        /// <summary>
        /// Holds message box messages that arrive before the app is loaded; each one is shown once
        /// and then removed.
        /// </summary>
        private readonly Queue<MessageBoxMessage> _messageBoxMessages;
        private bool _appLoaded;

        public bool AppLoaded
        {
            get { return _appLoaded; }
            set
            {
                _appLoaded = value;

                // Setting true flushes anything queued while the app was loading; setting false
                // only stops further flushing.
                if (_appLoaded)
                {
                    ShowMessageBoxMessages();
                }
            }
        }

        public Global(
            IMvxMessenger messenger,
            IToastHandler toastHandler, 
            IMessageBoxHandler messageBoxHandler)
        {
            _messenger = messenger;
            _toastHandler = toastHandler;
            _messageBoxHandler = messageBoxHandler;

            _sendReportSuccessful = messenger.SubscribeOnMainThread<SendReportSuccessfulMessage>(OnSendReportSuccessfulMessage);
            _sendReportUnsuccessful = messenger.SubscribeOnMainThread<SendReportUnsuccessfulMessage>(OnSendReportUnsuccessfulMessage);
            _toast = messenger.SubscribeOnMainThread<ToastMessage>(OnToastMessage);
            _messageBoxToken = messenger.SubscribeOnMainThread<MessageBoxMessage>(OnMessageBoxMessage);

            _messageBoxMessages = new Queue<MessageBoxMessage>(0);

            // This goes through the setter, but with false it shows nothing, so messages stay
            // queued until AppLoaded is set true.
            AppLoaded = false;
        }

        private void OnToastMessage(ToastMessage toastMessage)
        {
            _toastHandler.Handle(toastMessage);
        }

        private void OnMessageBoxMessage(MessageBoxMessage message)
        {
            _messageBoxMessages.Enqueue(message);
            ShowMessageBoxMessages();
        }

        private void ShowMessageBoxMessages()
        {
            // Drains the queue oldest first; while the app is not loaded, the loop does nothing
            // and messages wait.
            while (AppLoaded && _messageBoxMessages.Count > 0)
            {
                var message = _messageBoxMessages.Dequeue();
                _messageBoxHandler.Handle(message);
            }
        }

        private void OnSendReportUnsuccessfulMessage(SendReportUnsuccessfulMessage sendReportUnsuccessfulMessage)
        {
            // A failed send is shown as a plain toast with its message text, while a successful
            // one also passes its Time.
            OnToastMessage(new ToastMessage(this, sendReportUnsuccessfulMessage.Message));
        }

        private void OnSendReportSuccessfulMessage(SendReportSuccessfulMessage sendReportSuccessfulMessage)
        {
            OnToastMessage(new ToastMessage(this, sendReportSuccessfulMessage.Message, sendReportSuccessfulMessage.Time));
        }

        private ObservableCollection<DataModels.Report.UnsentReport> _savedReportsAll;

        private void SavedReportsAll_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("SavedReportsAll");
            RaisePropertyChanged("SavedReportsUnsent");
        }

        public ObservableCollection<DataModels.Report.UnsentReport> SavedReportsAll
        {
            get
            {
                // The collection is created on first read and wired to announce changes, so the
                // getter never returns null, even after null is assigned.
                if (_savedReportsAll == null)
                {
                    _savedReportsAll = new ObservableCollection<DataModels.Report.UnsentReport>();
                    _savedReportsAll.CollectionChanged += SavedReportsAll_CollectionChanged;
                }

                return _savedReportsAll;
            }

            set
            {
                // A collection assigned here gets the CollectionChanged handler too, so later
                // edits to it are announced.
                _savedReportsAll = value;
                if (_savedReportsAll != null)
                {
                    _savedReportsAll.CollectionChanged += SavedReportsAll_CollectionChanged;
                }

                RaisePropertyChanged("SavedReportsAll");
                RaisePropertyChanged("SavedReportsUnsent");
            }
        }

        public bool FirstRun { get; set; }

        public ObservableCollection<DataModels.Report.UnsentReport> SavedReportsUnsent
        {
            // Builds a new collection on every read, so changes made to it don't reach
            // SavedReportsAll; reports not yet cleared to send land here.
            get { return new ObservableCollection<DataModels.Report.UnsentReport>(SavedReportsAll.Where(p => !p.ClearedToSend)); }
        }

        public ObservableCollection<DataModels.Report.UnsentReport> SavedReportsSending
        {
            // The complement of SavedReportsUnsent: the reports already cleared to send, again as
            // a fresh copy.
            get { return new ObservableCollection<DataModels.Report.UnsentReport>(SavedReportsAll.Where(p => p.ClearedToSend)); }
        }
    }
}
