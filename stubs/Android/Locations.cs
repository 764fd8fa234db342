// Stand-in for Xamarin.Android's Android.Locations: a location manager whose fixes come from the device through LocationManager.Inject.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Locations
{
    /// <summary>
    /// Keeps the latest fix for each provider and the listeners registered for each provider.
    /// Inject passes each new fix to the listeners of its provider and of the passive provider,
    /// through the main Looper.
    /// </summary>
    public class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
            Provider = provider;
            Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public float Accuracy { get; set; }
        public float Bearing { get; set; }
        public float Speed { get; set; }
        public long Time { get; set; }
        public bool HasAccuracy => Accuracy > 0;
        public bool HasAltitude => Altitude != 0;
        public bool HasBearing => Bearing != 0;
        public bool HasSpeed => Speed != 0;
    }

    public enum Availability
    {
        OutOfService = 0,
        TemporarilyUnavailable = 1,
        Available = 2
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";

        internal static readonly LocationManager Shared = new LocationManager();

        private readonly object _gate = new object();
        private readonly List<(string Provider, ILocationListener Listener)> _listeners = new List<(string, ILocationListener)>();
        private readonly Dictionary<string, Location> _last = new Dictionary<string, Location>();
        private readonly Dictionary<string, bool> _enabled = new Dictionary<string, bool> { { GpsProvider, true }, { NetworkProvider, true }, { PassiveProvider, true } };

        public bool IsProviderEnabled(string provider)
        {
            lock (_gate)
            {
                return _enabled.TryGetValue(provider, out var on) && on;
            }
        }

        /// <summary>
        /// minTime and minDistance are ignored here, so every injected fix reaches the listener,
        /// unlike Android, which throttles updates by them.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            lock (_gate)
            {
                _listeners.Add((provider, listener));
            }
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (_gate)
            {
                _listeners.RemoveAll(l => l.Listener == listener);
            }
        }

        public Location GetLastKnownLocation(string provider)
        {
            lock (_gate)
            {
                return _last.TryGetValue(provider, out var location) ? location : null;
            }
        }

        /// <summary>Device entry point: a fix from location.Provider ("gps" when unset), told to that provider's listeners on the main thread.</summary>
        public static void Inject(Location location)
        {
            var manager = Shared;
            var provider = location.Provider ?? (location.Provider = GpsProvider);
            List<ILocationListener> listeners;
            lock (manager._gate)
            {
                manager._last[provider] = location;
                listeners = manager._listeners.Where(l => l.Provider == provider || l.Provider == PassiveProvider).Select(l => l.Listener).ToList();
            }
            Looper.MainLooper.RunOrPost(() => listeners.ForEach(l => l.OnLocationChanged(location)));
        }
    }
}
