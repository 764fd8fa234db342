/*
 * Requests assigned reports for an email and device in event style: the call returns nothing and
 * the result is raised through MyAssignedReportsCompleted.
 */
using System;
using System.ComponentModel;
using DradaTra.Mobile.Core.EventArguments;

namespace DradaTra.Mobile.Core.DataProviders.Interfaces
{
    public interface IReportsData
    {
        event EventHandler<PublishedReportsEventArgs> MyAssignedReportsCompleted;
        event EventHandler<AsyncCompletedEventArgs> SendDeviceAuthorizationEmailCompleted;
        void RetrieveMyAssignedReports(string email, string deviceId, string appKey);
    }
}
