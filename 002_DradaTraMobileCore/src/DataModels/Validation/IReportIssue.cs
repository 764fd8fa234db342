using System;

namespace DradaTra.Mobile.Core.DataModels.Validation
{
    /// <summary>
    /// Message is empty when there is no issue; Resolve and Type may be null.
    /// </summary>
    public interface IReportIssue
    {
        /// <summary>
        /// Empty if no issue.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// An action that may be attempted as part of user feedback or fixing up the issue.
        /// Null if no suitable action.
        /// </summary>
        Action Resolve { get; }

        /// <summary>
        /// The View Model type that the user should use to resolve the issue.
        /// Null if no suitable action.
        /// </summary>
        Type Type { get; }
    }
}
