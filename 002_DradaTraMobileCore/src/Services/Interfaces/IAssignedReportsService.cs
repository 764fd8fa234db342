/*
 * The load task returns no value; the reports are held in the settable AssignedReports list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    public interface IAssignedReportsService
    {
        IList<ApiReport> AssignedReports { get; set; }

        Task GetAssignedReports();
    }
}
