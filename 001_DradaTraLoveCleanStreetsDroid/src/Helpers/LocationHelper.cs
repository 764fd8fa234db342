/*
 * Decides whether the app can use location. It first makes sure fine location permission is held
 * and asks the user through the current activity when it is not. It then reports whether the GPS
 * or the network provider is switched on. Below Android 6.0, permission is taken as granted and
 * only the provider check runs.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Droid.Views;
using MvvmCross.Platform.Plugins;
using DradaTra.LoveCleanStreets.Droid.Fragments;
using DradaTra.LoveCleanStreets.Droid.Implementation;
using DradaTra.LoveCleanStreets.Droid.Implementation.Page.Services;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.Implementation.Services;
using DradaTra.Mobile.Core.Infrastructure;
using DradaTra.Mobile.Core.Services.Interfaces;
using ILocationService = DradaTra.Mobile.Core.Services.Interfaces.ILocationService;
using String = System.String;

namespace DradaTra.LoveCleanStreets.Droid.Helpers
{
    public class LocationHelper : AbstractLocationHelper
    {
        private readonly IMvxAndroidCurrentTopActivity _currentActivity;
        /// <summary>
        /// Stays null until a prompt from this instance is refused and is only ever set to false,
        /// so a grant leaves it null and later calls rely on the permission check.
        /// </summary>
        private bool? _granted;

        public LocationHelper(IMvxAndroidCurrentTopActivity currentActivity, IProfile profile) : base(profile)
        {
            _currentActivity = currentActivity;
        }

        public override async Task<bool> LocationServicesEnabled()
        {
            // A granted prompt falls through to the provider check instead of returning true, so
            // permission granted with both providers off still gives false.
            if (!HasRequiredLocationPermissions())
            {
                // _granted is set to false once the user refuses, so later calls return false
                // without asking again.
                if (_granted.HasValue && !_granted.Value)
                {
                    return false;
                }
                // Keep this order: the result check below reads index 1, which must stay the fine
                // location entry.
                var permissions = new[]
                {
                     Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation
                };

                // The prompt goes through the application's current activity, which must implement
                // ILcsActivity to await answers; without one, the method gives false without
                // asking or recording a refusal.
                if (LcsApplication.Instance.CurrentActivity is ILcsActivity activity)
                {
                    // ConfigureAwait(false) lets the rest of the method, including the provider
                    // query, continue off the calling thread.
                    var results = await activity.RequestPermissionsAsync(permissions, PermissionRequest.LocationPermissionRequestCode).ConfigureAwait(false);
                    // The second result, fine location, is the one HasRequiredLocationPermissions
                    // checks, so approximate location alone counts as a refusal.
                    if (results[1] == Permission.Denied)
                    {
                        _granted = false;
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            var locationManager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);

            // Either provider being enabled is enough; no other provider is consulted.
            return locationManager.IsProviderEnabled(LocationManager.GpsProvider) || locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
        }

        private bool HasRequiredLocationPermissions()
        {
            // Runtime permissions start at API 23 (M); earlier versions grant them at install
            // time.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                return true;
            }

            // Only fine location is tested, so coarse location alone counts as missing, in step
            // with the prompt result check.
            if (Application.Context.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Permission.Granted)
            {
                return true;
            }
            return false;
        }
    }
}
