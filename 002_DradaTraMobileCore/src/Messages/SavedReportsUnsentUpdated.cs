/*
 * Messenger message carrying the saved unsent reports; it stores the list reference it is given,
 * so later changes to that list are visible to subscribers.
 */
using System.Collections.Generic;
using DradaTra.Mobile.Core.DataModels.Report;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Messages
{
    public class SavedReportsUnsentUpdated : MvxMessage
    {
        public SavedReportsUnsentUpdated(object sender, IList<UnsentReport> savedReportsUnsent) : base(sender)
        {
            SavedReportsUnsent = savedReportsUnsent;
        }

        public IList<UnsentReport> SavedReportsUnsent { get; private set; }
    }
}
