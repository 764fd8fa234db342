namespace DradaTra.Mobile.Core.DataModels.Report
{
    /// <summary>
    /// Report status ids as the server sends them in StatusId.
    /// </summary>
    public enum ReportStatus
    {
        /// <summary>
        /// Marked unjustified by the council.
        /// </summary>
        Justification = 6
    }
}
