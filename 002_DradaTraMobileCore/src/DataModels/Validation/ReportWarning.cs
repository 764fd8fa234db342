/*
 * Validation issue of the warning kind, carrying a message and the action that navigates the user
 * to where it can be fixed.
 */
using System;

namespace DradaTra.Mobile.Core.DataModels.Validation
{
    public class ReportWarning : IReportIssue
    {
        public ReportWarning(string message, Action resolve)
        {
            Message = message;
            Resolve = resolve;
        }

        public string Message { get; private set; }

        public Action Resolve { get; private set; }

        /// <summary>
        /// Returns the runtime type, so callers can tell warnings from ReportError.
        /// </summary>
        public Type Type => GetType();
    }
}
