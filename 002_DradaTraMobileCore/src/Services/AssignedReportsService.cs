/*
 * Fetches the reports assigned to the profile's e-mail address through the report service and
 * keeps them in AssignedReports; a call made without permission leaves the list unchanged, and a
 * null reply is stored as a NullList so callers can tell a failed load from an empty one with
 * IsNull.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.Services
{
    /// <summary>
    /// Holds the reports assigned to the profile's e-mail address.
    /// </summary>
    public class AssignedReportsService : IAssignedReportsService
    {
        private readonly IProfile _profile;
        private readonly IReportService _reportService;

        public AssignedReportsService(IProfile profile, IReportService reportService)
        {
            _profile = profile;
            _reportService = reportService;

            // An ordinary empty list, so IsNull is false until a load has failed.
            AssignedReports = new List<ApiReport>(0);
        }

        public IList<ApiReport> AssignedReports { get; set; }

        public async Task GetAssignedReports()
        {
            // Without a validated profile allowed to see assigned reports, the list is kept.
            if (_profile.CanViewAssignedReports == false)
                return;

            // Constants escapes the address, and a null address becomes an empty value rather than
            // an exception.
            var url = Constants.AssignedReportsUrl(_profile.PageProfile.Email);
            var assignedReports = await _reportService.RetrieveApiReports(url, 0, 0);

            AssignedReports = assignedReports ?? new NullList<ApiReport>();
        }
    }
}
