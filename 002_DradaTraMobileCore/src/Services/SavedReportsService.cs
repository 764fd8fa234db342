/*
 * Keeps the global saved-report collection and tells listeners when it changes. A
 * CollectionChanged event on SavedReportsAll publishes a message carrying SavedReportsUnsent, a
 * fresh list built on each read from the global unsent collection, newest first. AddSavedReport
 * either adds a new entry or updates the existing one with the same UnsentReportId.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Services
{
    public class SavedReportsService : ISavedReportsService
    {
        private readonly IMvxMessenger _messenger;
        private readonly IGlobal _global;

        public IList<UnsentReport> SavedReportsUnsent { get { return _global.SavedReportsUnsent.OrderByDescending(r => r.DateTimeSaved).ToList(); } }

        public SavedReportsService(IMvxMessenger messenger, IGlobal global)
        {
            _messenger = messenger;
            _global = global;
            // The handler is attached in the constructor and never detached.
            _global.SavedReportsAll.CollectionChanged += SavedReportsUnsentOnCollectionChanged;
        }

        private void SavedReportsUnsentOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            _messenger.Publish(new SavedReportsUnsentUpdated(this, SavedReportsUnsent));
        }

        public UnsentReport AddSavedReport(IProgressReport report)
        {
            // Matching on UnsentReportId means saving the same report again updates its entry
            // instead of adding a duplicate.
            var savedReport = _global.SavedReportsAll.FirstOrDefault(p => p.UnsentReportId == (report as ProgressReport).UnsentReportId);

            if (savedReport == null)
            {
                savedReport = new UnsentReport(report);
                _global.SavedReportsAll.Add(savedReport);
            }
            else
            {
                // Copying into an existing entry adds or removes nothing, so it raises no
                // collection change by itself and no update message is published.
                savedReport.CopyFrom(report);
            }
            return savedReport;
        }
    }
}
