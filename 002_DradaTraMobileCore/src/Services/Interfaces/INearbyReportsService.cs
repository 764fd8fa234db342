/*
 * Exposes a nearby-reports list, a method to clear it, and an asynchronous fetch taking
 * coordinates and an IApiReportsSelection, whose SelectionCallback receives an ApiReport.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.ViewModels.Abstract;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    public interface INearbyReportsService
    {
        IList<ApiReportWrapper> NearbyReports { get; }

        void ClearNearbyReports();

        Task GetNearByReports(double latitude, double longitude, IApiReportsSelection reportSelect);
    }
}
