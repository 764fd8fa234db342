/*
 * Retrieves the reports submitted by the profile's email address over the last 30 or 90 days,
 * depending on configuration, and stores them in PublishedReports. The list starts empty and is
 * never set to null by this class.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.Services
{
    public class PublishedReportsService : IPublishedReportsService
    {
        private readonly IProfile _profile;
        private readonly IConfiguration _configuration;
        private readonly IReportService _reportService;
       

        public PublishedReportsService(IProfile profile, IConfiguration configuration, IReportService reportService)
        {
            _profile = profile;
            _configuration = configuration;
            _reportService = reportService;
           
            PublishedReports = new List<ApiReport>(0);           
        }

        public IList<ApiReport> PublishedReports { get; set; }

        public async Task GetPublishedReports()
        {
            // When the profile is not validated the method returns and leaves the current list
            // unchanged.
            if(_profile.IsPageProfileValidated() == false)
                return;

            var daysToGoBack = _configuration.ShowNinetyDays ? 90 : 30;
            var url = Constants.PublishedReportsUrl(_profile.PageProfile.Email, daysToGoBack);
            // No location applies to this query, so zero is passed for both coordinates.
            var publishedReports = await _reportService.RetrieveApiReports(url, 0, 0);

            // A null result is replaced by a NullList instead of being stored, keeping the
            // property non-null for readers.
            PublishedReports = publishedReports ?? new NullList<ApiReport>();
        }     
    }
}
