/*
 * Makes sure the camera and external-storage write permissions are held before a photo is taken,
 * prompting through the top activity when either is missing. The check gives true when both are
 * already granted, when the device predates runtime permissions, or when the user grants every
 * requested permission. Any single refusal in the prompt results gives false.
 */
using Android;
using Android.App;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Java.IO;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Droid.Views;
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Messenger;
using DradaTra.LoveCleanStreets.Droid.Fragments;
using DradaTra.LoveCleanStreets.Droid.Implementation;
using DradaTra.LoveCleanStreets.Droid.Infrastructure;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Infrastructure;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;
using IProfile = DradaTra.Mobile.Core.DataModels.IProfile;
using String = System.String;
using View = Android.Views.View;
using System.Threading.Tasks;

namespace DradaTra.LoveCleanStreets.Droid.Helpers
{
    public class PhotoHelper : IPhotoHelper
    {
        /// <summary>
        /// Supplies the foreground activity that shows the prompt; only an activity implementing
        /// ILcsActivity can await the answers.
        /// </summary>
        private readonly IMvxAndroidCurrentTopActivity _currentActivity;

        public PhotoHelper(IMvxAndroidCurrentTopActivity currentActivity)
        {
            _currentActivity = currentActivity;

        }
        public async Task<bool> CheckPhotoPermissions()
        {
            if (!HasRequiredCameraPermissions())
            {
                // Both permissions are requested together even if one is already held; Android
                // reports an already-held permission as granted without asking again.
                var permissions = new[]
                {
                Manifest.Permission.Camera, Manifest.Permission.WriteExternalStorage
            };

                if (_currentActivity.Activity is ILcsActivity activity)
                {
                    // The await keeps the captured context, so the loop and the return run back on
                    // the caller's thread.
                    var results = await activity.RequestPermissionsAsync(permissions, PermissionRequest.CameraPermissionRequestCode);

                    // The answers are checked one by one, and the first Denied ends the check with
                    // false.
                    foreach (var result in results)
                    {
                        if (result == Permission.Denied)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private bool HasRequiredCameraPermissions()
        {
            // Before API 23 these permissions are granted at install time.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                return true;
            }

            // Both must be granted; if either is missing, the combined prompt above is shown.
            if (Android.App.Application.Context.CheckSelfPermission(Manifest.Permission.Camera) == Android.Content.PM.Permission.Granted &&
                Android.App.Application.Context.CheckSelfPermission(Manifest.Permission.WriteExternalStorage) == Android.Content.PM.Permission.Granted)
            {
                return true;
            }
            return false;
        }
    }
}
