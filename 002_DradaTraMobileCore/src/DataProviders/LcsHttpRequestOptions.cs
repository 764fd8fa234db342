/*
 * Base for the request descriptions passed to LcsHttpClient.Send. ExternalRequest makes Send also
 * check host reachability and use Url unchanged instead of rebasing it onto the server address.
 */
using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.DataProviders
{
    public abstract class LcsHttpRequestOptions
    {
        protected LcsHttpRequestOptions(string url, bool externalRequest)
        {
            Url = url;
            ExternalRequest = externalRequest;
        }

        public string Url { get; private set; }

        public bool ExternalRequest { get; private set; }
    }
}
