/*
 * Provides one-shot GPS fixes to any number of concurrent callers. Each RequestLocation call
 * queues a callback and makes sure the platform watcher is running. The first fix, or the first
 * error, stops the watcher and completes every queued request at once, with the fix or with null.
 * When the profile disables location or the device has location services off, pending requests
 * complete immediately with null instead of waiting. PhoneLocation starts as the configured
 * location and is replaced by each real fix.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.Infrastructure;
using DradaTra.Mobile.Core.Services.Interfaces;

using MvvmCross.Plugins.Location;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Services
{
    public class LocationService : ILocationService
    {
        private readonly IMvxMessenger _messenger;
        private readonly IMvxLocationWatcher _watcher;
        private readonly IConfiguration _configuration;
        private readonly IProfile _profile;
        private readonly ILocationHelper _locationHelper;

        /// <summary>
        /// Pending callbacks waiting for the next fix or error; they are always drained completely
        /// under locationLock, so no request survives past one outcome.
        /// </summary>
        private Stack<Action<GpsLocation>> _locationRequests;

        private readonly object startedLock = new object ();
        private readonly object locationLock = new object ();

        public LocationService(IMvxMessenger messenger, IMvxLocationWatcher watcher, IConfiguration configuration, IProfile profile, ILocationHelper locationHelper)
        {
            _messenger = messenger;           
            _watcher = watcher;
            _configuration = configuration;
            _profile = profile;
            _locationHelper = locationHelper;

            PhoneLocation = configuration.Location;

            _locationRequests = new Stack<Action<GpsLocation>>();
        }

        public Location PhoneLocation { get; private set; }

		private async Task EnsureWatcherStarted()
        {
            // When location cannot be obtained, OnError(null) completes every queued request with
            // null, so awaiting callers are released instead of blocking.
            var noLocation = !_profile.UseLocationServices || !await _locationHelper.LocationServicesEnabled();

            //if location can't be found must not block
            if (noLocation)
            {
                OnError(null);
                return;
            }

            // startedLock keeps two concurrent callers from both seeing the watcher stopped and
            // starting it twice.
            lock (startedLock)
            {
                if (!_watcher.Started)
                {
                    // The watcher is started with fine accuracy, foreground tracking and a 5
                    // second interval between updates.
                    var lastLocation = new MvxLocationOptions
					{
						Accuracy = MvxLocationAccuracy.Fine,
						TrackingMode = MvxLocationTrackingMode.Foreground,
						TimeBetweenUpdates = new TimeSpan(0, 0, 5)
					};

                    _watcher.Start(lastLocation, OnLocation, OnError);
                }
            }
        }

        private void OnError(MvxLocationError error)
        {
            // OnError pops the queue under locationLock, so it is serialized with OnLocation.
            lock (locationLock)
            {
                if (_watcher.Started)
                {
                    _watcher.Stop();
                }

                if (_locationRequests.Count > 0)
                {
                    // The callbacks are popped into a list first so the stack is empty before any
                    // of them runs; the callbacks still run inside the lock.
                    var requests = new List<Action<GpsLocation>>();
                    while (_locationRequests.Count > 0)
                        requests.Add(_locationRequests.Pop());
                    foreach (var request in requests)
                    {
                        request.Invoke(null);
                    }
                }
            }
        }

        private void OnLocation(MvxGeoLocation location)
        {
            lock (locationLock)
            {
                // Stopping the watcher on the first fix makes every request one-shot; the next
                // RequestLocation call restarts the watcher.
                _watcher.Stop();

                var gpsLocation = new GpsLocation(location.Coordinates.Latitude, location.Coordinates.Longitude, location.Coordinates.Accuracy, location.Coordinates.Heading, location.Coordinates.HeadingAccuracy, location.Coordinates.Speed);

                PhoneLocation = gpsLocation;

                if (_locationRequests.Count > 0)
                {
                    var requests = new List<Action<GpsLocation>>();
                    while (_locationRequests.Count > 0)
                        requests.Add(_locationRequests.Pop());
                    foreach (var request in requests)
                    {
                        request.Invoke(gpsLocation);
                    }
                }
            }
        }

        public async Task<GpsLocation> RequestLocation()
        {
			var locationSource = new TaskCompletionSource<GpsLocation>();
			lock (locationLock)
			{
				// The callback is queued before the watcher starts, so a fix or error that arrives
				// at once still finds it. Each callback is popped exactly once, so SetResult is
				// called at most once per task.
				_locationRequests.Push((gpsLocation => locationSource.SetResult(gpsLocation)));
			}
            await EnsureWatcherStarted();            
			// Completes with the next fix, or with null on an error or when location services are
			// unavailable.
			return await locationSource.Task;
        }       
    }
}
