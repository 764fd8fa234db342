/*
 * Exposes shared observable lists of saved reports by sending state, the full saved list, and an
 * app-loaded flag.
 */
using System.Collections.ObjectModel;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.DataModels
{
    public interface IGlobal
    {
        ObservableCollection<UnsentReport> SavedReportsUnsent { get; }
        ObservableCollection<UnsentReport> SavedReportsSending { get; }
        ObservableCollection<UnsentReport> SavedReportsAll { get; set; }
        bool AppLoaded { get; set; }
    }
}
