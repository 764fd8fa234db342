using System.Collections.Generic;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Unsent saved reports, read-only.
    /// </summary>
    public interface ISavedReportsService
    {
        /// <summary>
        /// Contains all reports saved on local database.
        /// </summary>
        IList<UnsentReport> SavedReportsUnsent { get; }

        /// <summary>
        /// Adds a new saved report to the database.
        /// </summary>
        /// <param name="report">Report to be saved.</param>
        UnsentReport AddSavedReport(IProgressReport report);
    }
}
