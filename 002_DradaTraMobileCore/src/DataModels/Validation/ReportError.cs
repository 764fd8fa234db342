/*
 * Validation issue of the error kind, carrying a message and the action that navigates the user to
 * where it can be fixed.
 */
using System;

namespace DradaTra.Mobile.Core.DataModels.Validation
{
    public class ReportError : IReportIssue
    {
        public ReportError(string message, Action resolve)
        {
            Message = message;
            Resolve = resolve;
        }

        public string Message { get; private set; }

        public Action Resolve { get; private set; }

        /// <summary>
        /// Returns the runtime type, so callers can tell errors from ReportWarning.
        /// </summary>
        public Type Type => GetType();
    }
}
