/*
 * REST service for V1 API calls, which authenticate with an appkey query parameter taken from the
 * configuration.
 */
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using MvvmCross.Platform.Platform;
using DradaTra.Mobile.Core.DataModels;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class VerionOneApiRestService : RestService, IVerionOneApiRestService
    {
        public VerionOneApiRestService(
            ILcsHttpClient httpClient, 
            IMvxJsonConverter jsonConverter,
            IConfiguration configuration,
            IDevice device)
            :base(httpClient, jsonConverter, configuration, device)
        {
        }

        /// <summary>
        /// Appends with &amp; when the URL already has a query and with ? otherwise, e.g.
        /// "reports?id=3" becomes "reports?id=3&amp;appkey=" plus the key; the key is not
        /// URL-encoded.
        /// </summary>
        protected override void SetupAuthentication(ref string url)
        {
            // appkey should be specified only to V1 api requests.
            url = url + string.Format("{0}appkey={1}", (url.Contains("?") ? "&" : "?"), Configuration.AppKey);
        }
    }
}
