/*
 * Sends GET or POST requests for the app and turns every outcome into an ILcsHttpResponseMessage.
 * It returns NoInternet when the reachability checks fail, InvalidReply when building or sending
 * the request throws, and LcsHttpResponseSuccess wrapping the HTTP response otherwise. Send does
 * the checks and error mapping. MakeRequest resolves the URL, creates a fresh client from the
 * factory, adds the app's identifying headers and picks POST or GET from the options type.
 * Internal URLs are rebased onto the profile's server address, so that setting must be in place
 * before any internal request.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;
using MvvmCross.Platform.Platform;
using MvvmCross.Plugins.Messenger;



namespace DradaTra.Mobile.Core.DataProviders
{
    public class LcsHttpClient : ILcsHttpClient
    {
        private readonly IMvxMessenger _messenger;
        private readonly IReachabilityService _reachabilityService;
        private readonly IMvxJsonConverter _jsonConverter;
        private readonly IProfile _profile;
        private readonly IConfiguration _configuration;
        private readonly IDevice _device;
        private readonly IGlobal _global;
        private readonly IHttpClientFactory _httpClientFactory;

        public LcsHttpClient(IMvxMessenger messenger, IReachabilityService reachabilityService, IMvxJsonConverter jsonConverter, IProfile profile, IGlobal global, IConfiguration configuration, IDevice device, IHttpClientFactory httpClientFactory)
        {
            _messenger = messenger;
            _reachabilityService = reachabilityService;
            _jsonConverter = jsonConverter;
            _profile = profile;
            _configuration = configuration;
            _device = device;
            _global = global;
            _httpClientFactory = httpClientFactory;
        }

        public async Task<ILcsHttpResponseMessage> Send(LcsHttpRequestOptions options)
        {
            // && binds tighter than ||, so server reachability is checked for every request, and
            // host reachability of the URL is checked in addition only for external ones.
            if (options.ExternalRequest && !_reachabilityService.CheckHostReachability(options.Url)
                || !_reachabilityService.CheckServerReachability())
            {
                return new NoInternet();
            }

            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            try
            {
                // A response with an error status code is still wrapped as a success here, so
                // callers must check IsSuccessStatusCode.
                return new LcsHttpResponseSuccess(await MakeRequest(options));
            }
            catch (Exception e)
            {
                return new InvalidReply(e);
            }
        }

        private async Task<HttpResponseMessage> MakeRequest(LcsHttpRequestOptions options)
        {
            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            Uri url = null;

            if (options.ExternalRequest)
            {
                url = UriHelper.Uri(options.Url);
            }
            else
            {
                // The URL is rebuilt from three pieces: the server address's scheme, the server
                // address without its scheme, and the rest of the URL with every copy of that
                // address removed. A relative path and a full internal URL therefore both end up
                // on the current server, using the profile's scheme.
                string prefixUrl = StripHttpSchema(options.Url);

                string replaceForPrefixUrl = StripHttpSchema(_profile.ServerAddress);

                prefixUrl = prefixUrl.Replace(replaceForPrefixUrl, string.Empty);

                prefixUrl = GetHttpSchema(_profile.ServerAddress) + replaceForPrefixUrl + prefixUrl;

                url = UriHelper.Uri(prefixUrl);
            }

            if (url == null)
            {
                throw new InvalidOperationException("Uri can't be constructed.");
            }

            var nativeClient = _httpClientFactory.CreateHttpClient();

            // Under HTTP rules a server honouring this returns a resource changed within the last
            // year instead of 304 Not Modified.
            nativeClient.DefaultRequestHeaders.IfModifiedSince = new DateTimeOffset(DateTime.UtcNow.AddYears(-1));
            // Spaces in the version are replaced so the header value has none, e.g. "2.1 beta" is
            // sent as "2.1-beta".
            nativeClient.DefaultRequestHeaders.Add("app-version", _configuration.VersionNumber.Replace(" ", "-"));
            nativeClient.DefaultRequestHeaders.Add("device-uuid", _device.DeviceId);
            nativeClient.DefaultRequestHeaders.Add("app-key", _configuration.AppKey);

            // Any PostHttpRequestOptions subtype is sent as POST with the body from its
            // CreateHttpContent; every other options type is sent as GET.
            var post = options as PostHttpRequestOptions;
            if (post != null)
            {
                return await nativeClient.PostAsync(url, post.CreateHttpContent());
            }

            return await nativeClient.GetAsync(url);
        }

        private string StripHttpSchema(string url)
        {
            // Removes every occurrence of either scheme prefix anywhere in the string, not only at
            // its start.
            return url.Replace("http://", string.Empty).Replace("https://", string.Empty);
        }

        /// <summary>
        /// Returns the leading scheme of url including "://", or an empty string, so a server
        /// address without a scheme yields a URL without one.
        /// </summary>
        private string GetHttpSchema(string url)
        {
            if (url.StartsWith("http://"))
            {
                return "http://";
            }


            if (url.StartsWith("https://"))
            {
                return "https://";
            }

            return string.Empty;
        }
    }
}
