// Stand-in for ModernHttpClient's NativeMessageHandler, handing on to HttpClientHandler.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
        /// <summary>HttpClientHandler keeps no response cache, so there is nothing to switch off.</summary>
        public bool DisableCaching { get; set; }
    }
}
