/*
 * Wraps a received HttpResponseMessage as an Ok connection result. Ok means only that a response
 * arrived, so IsSuccessStatusCode must still be checked before trusting the body.
 */
using System.Net.Http;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataProviders.Interfaces;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class LcsHttpResponseSuccess : ILcsHttpRequestSuccess
    {
        private readonly HttpResponseMessage _response;

        public LcsHttpResponseSuccess(HttpResponseMessage response)
        {
            _response = response;
        }

        public bool IsSuccessStatusCode
        {
            get { return _response.IsSuccessStatusCode; }
        }

        public EConnectionResult ConnectionResult
        {
            get { return EConnectionResult.Ok; }
        }

        public Task<string> ReadContentAsAStringAsyc()
        {
            return _response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Waits on the async read through Result, blocking the calling thread until the whole body
        /// is read.
        /// </summary>
        public string ReadContentAsAString()
        {
            return _response.Content.ReadAsStringAsync().Result;
        }
    }
}
