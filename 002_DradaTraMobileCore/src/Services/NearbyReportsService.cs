/*
 * Retrieves reports near a coordinate through IReportService and exposes them wrapped in
 * ApiReportWrapper, each tied to the selection object passed by the caller. The list is cleared at
 * the start of every request and replaced when results arrive, so NearbyReports is empty while a
 * request is outstanding and never null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;
using MvvmCross.Plugins.Messenger;
using DradaTra.Mobile.Core.ViewModels.Abstract;

namespace DradaTra.Mobile.Core.Services
{
    public class NearbyReportsService : INearbyReportsService
    {
        private readonly IMvxMessenger _messenger;
        private readonly IProfile _profile;
        private readonly IConfiguration _configuration;
        private readonly IReportService _reportService;
        private IApiReportsSelection _reportSelect;
        
        public NearbyReportsService(IMvxMessenger messenger, IProfile profile, IConfiguration configuration, IReportService reportService)
        {
            _messenger = messenger;
            _profile = profile;
            _configuration = configuration;
            _reportService = reportService;

            NearbyReports = new List<ApiReportWrapper>(0);            
        }
        
        public IList<ApiReportWrapper> NearbyReports
        {
            get;
            private set;
        }

        public async Task GetNearByReports(double latitude, double longitude, IApiReportsSelection reportSelect)
        {
            // Clearing first means readers see an empty list, not stale results, while the request
            // is awaited.
            ClearNearbyReports();

            // The unapproved flag passed is true when the profile cannot include unapproved
            // reports.
            var url = Constants.NearbyReportsUrl(latitude, longitude, _profile.CanIncludeUnapproved == false, 30);

            // When configured, results are limited to the app's own authority by appending its id
            // to the query.
            if (_configuration.ShowNearbyForMyLaOnly)
            {
                url = url + ("&authorityid=" + _configuration.AuthorityId);
            }

            _reportSelect = reportSelect;
            var nearbyReports = await _reportService.RetrieveApiReports(url, latitude, longitude);

            // A null result becomes an empty list; otherwise each report is wrapped with the
            // current selection.
            NearbyReports = nearbyReports != null ? nearbyReports.Select(nr => new ApiReportWrapper(nr, _reportSelect)).ToList() : new List<ApiReportWrapper>(0);            
        }

        public void ClearNearbyReports()
        {
            NearbyReports = new List<ApiReportWrapper>(0);
        }
    }
}
