/*
 * Answers whether the configured server, or the host of any given URL, can be reached. It parses
 * the address with UriHelper and passes only the host name to the MvvmCross reachability plugin.
 */
using System;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;
using MvvmCross.Plugins.Network.Reachability;

namespace DradaTra.Mobile.Core.Services
{
    public class ReachabilityService : IReachabilityService
    {
        private readonly IMvxReachability _reachability;
        private readonly IProfile _profile;

        public ReachabilityService(IMvxReachability reachability, IProfile profile)
        {
            _reachability = reachability;
            _profile = profile;
        }

        public bool CheckServerReachability()
        {
            Uri serverUrl;
            // When parsing fails, the result is false and no reachability call is made. Scheme,
            // port and path are ignored.
            return UriHelper.TryParse(_profile.ServerAddress, out serverUrl) && _reachability.IsHostReachable(serverUrl.Host);
        }

        public bool CheckHostReachability(string url)
        {
            Uri target;
            return UriHelper.TryParse(url, out target) && _reachability.IsHostReachable(target.Host);
        }
    }
}
