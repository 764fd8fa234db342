/*
 * Turns Android location manager callbacks into MvvmCross geolocations. Start picks the providers
 * from the requested accuracy and seeds LastSeenLocation from the newest last-known fix. It then
 * either reports ServiceUnavailable or registers this object as the listener for each provider,
 * after which the manager drives OnLocationChanged and OnProviderDisabled. Stop removes those
 * registrations. Start and Stop share a lock; the callbacks do not take it and rely on the Started
 * flag instead.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using MvvmCross.Plugins.Location;

namespace DradaTra.LoveCleanStreets.Droid.Helpers
{
    /// <summary>
    /// Location watcher fed by Android's location manager: fine accuracy listens to the GPS and
    /// network providers together, coarse to the network provider alone.
    /// </summary>
    public class FusedLocationWatcher : Java.Lang.Object, IMvxLocationWatcher, ILocationListener
    {
        /// <summary>
        /// Guards Started and the fields that Start sets, so Start and Stop cannot interleave; the
        /// callbacks read them without locking.
        /// </summary>
        private readonly object _lock = new object();
        private LocationManager _locationManager;
        private string[] _providers;
        private Action<MvxGeoLocation> _onSuccess;
        private Action<MvxLocationError> _onError;

        public bool Started { get; private set; }

        public MvxGeoLocation CurrentLocation { get; private set; }

        public MvxGeoLocation LastSeenLocation { get; private set; }

        /// <summary>
        /// Reports ServiceUnavailable through onError when none of the providers is switched on.
        /// </summary>
        public void Start(MvxLocationOptions options, Action<MvxGeoLocation> onSuccess, Action<MvxLocationError> onError)
        {
            lock (_lock)
            {
                if (Started)
                {
                    throw new InvalidOperationException("The location watcher is already started");
                }

                _onSuccess = onSuccess;
                _onError = onError;
                _locationManager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);
                // Only Fine adds GPS; every other accuracy value listens to the network provider
                // alone.
                _providers = options.Accuracy == MvxLocationAccuracy.Fine
                    ? new[] { LocationManager.GpsProvider, LocationManager.NetworkProvider }
                    : new[] { LocationManager.NetworkProvider };

                // Providers with no fix give null and are dropped; the newest Time wins, so a GPS
                // fix at 1000 ms and a network fix at 2000 ms give the network one.
                var lastKnown = _providers.Select(p => _locationManager.GetLastKnownLocation(p)).Where(l => l != null).OrderByDescending(l => l.Time).FirstOrDefault();
                if (lastKnown != null)
                {
                    LastSeenLocation = ToGeoLocation(lastKnown);
                }

                // Returns before Started is set, so a later Start can try again; the callbacks
                // stay stored in the meantime.
                if (!_providers.Any(_locationManager.IsProviderEnabled))
                {
                    _onError?.Invoke(new MvxLocationError(MvxLocationErrorCode.ServiceUnavailable));
                    return;
                }

                foreach (var provider in _providers)
                {
                    // Minimum distance 0, so updates are limited by time only; the interval is
                    // truncated to whole milliseconds, so 1.5 s gives 1500. Both providers feed
                    // the same listener.
                    _locationManager.RequestLocationUpdates(provider, (long)options.TimeBetweenUpdates.TotalMilliseconds, 0, this);
                }
                Started = true;
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                if (!Started)
                {
                    return;
                }

                // One call removes this listener's registrations for every provider.
                _locationManager.RemoveUpdates(this);
                Started = false;
            }
        }

        public void OnLocationChanged(Location location)
        {
            // Drops fixes that arrive after Stop, or that are null.
            if (!Started || location == null)
            {
                return;
            }

            // Both properties are set, so LastSeenLocation always follows the latest fix.
            CurrentLocation = LastSeenLocation = ToGeoLocation(location);
            _onSuccess?.Invoke(CurrentLocation);
        }

        public void OnProviderDisabled(string provider)
        {
            // In fine mode, switching GPS off while network is still on raises no error; the
            // updates stay registered and Started stays true.
            if (Started && !_providers.Any(_locationManager.IsProviderEnabled))
            {
                _onError?.Invoke(new MvxLocationError(MvxLocationErrorCode.ServiceUnavailable));
            }
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
        }

        private static MvxGeoLocation ToGeoLocation(Location location)
        {
            // Location.Time is UTC milliseconds since the epoch.
            var geoLocation = new MvxGeoLocation
            {
                Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(location.Time)
            };
            geoLocation.Coordinates.Latitude = location.Latitude;
            geoLocation.Coordinates.Longitude = location.Longitude;
            // Optional readings become null rather than 0 when the fix does not carry them.
            geoLocation.Coordinates.Altitude = location.HasAltitude ? location.Altitude : (double?)null;
            geoLocation.Coordinates.Accuracy = location.HasAccuracy ? location.Accuracy : (double?)null;
            geoLocation.Coordinates.Heading = location.HasBearing ? location.Bearing : (double?)null;
            geoLocation.Coordinates.Speed = location.HasSpeed ? location.Speed : (double?)null;
            return geoLocation;
        }
    }
}
