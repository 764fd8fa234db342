/*
 * GetPublishedReports returns no value; the reports are held in the settable PublishedReports
 * list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    public interface IPublishedReportsService
    {
	    IList<ApiReport> PublishedReports { get; set; }
        Task GetPublishedReports();
    }
}
