// Stand-in for ModernHttpClient's NativeMessageHandler: the device's network stack, handing on to HttpClientHandler.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
        /// <summary>HttpClientHandler keeps no response cache, so there is nothing to switch off.</summary>
        public bool DisableCaching { get; set; }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.RequestUri = DeviceNetwork.Route(request.RequestUri);
            return base.SendAsync(request, cancellationToken);
        }
    }

    /// <summary>
    /// The device's network: only this machine answers. The setting DEVICE_HOSTS
    /// ("host=http://127.0.0.1:5080/;host2=...") routes an outside host that the app names to an
    /// address on this machine, the way a proxy would.
    /// </summary>
    public static class DeviceNetwork
    {
        private static Dictionary<string, Uri> Hosts =>
            (Environment.GetEnvironmentVariable("DEVICE_HOSTS") ?? "")
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(entry => entry.Split(new[] { '=' }, 2))
                .Where(pair => pair.Length == 2)
                .ToDictionary(pair => pair[0].Trim(), pair => new Uri(pair[1].Trim()), StringComparer.OrdinalIgnoreCase);

        public static bool IsReachable(string host)
        {
            IPAddress address;
            return string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
                || IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address)
                || Hosts.ContainsKey(host ?? "");
        }

        public static Uri Route(Uri uri)
        {
            Uri target;
            return uri != null && Hosts.TryGetValue(uri.Host, out target) ? new Uri(target, uri.PathAndQuery) : uri;
        }
    }
}
