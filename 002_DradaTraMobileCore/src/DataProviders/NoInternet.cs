/*
 * Error response that always reports EConnectionResult.NoInternet; LcsHttpClient returns it when
 * reachability checks fail, before any request is sent.
 */
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataProviders.Interfaces;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class NoInternet : ILcsHttpRequestError
    {

        public EConnectionResult ConnectionResult
        {
            get { return EConnectionResult.NoInternet; }
        }
    }
}
