// Stand-in for the Android parts of MvvmCross's Network, ResourceLoader and PictureChooser plugins (found by the portable loaders by type name).
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Provider;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Droid.Views;
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Network.Reachability;
using MvvmCross.Plugins.ResourceLoader;

namespace MvvmCross.Plugins.Network.Droid
{
    public class Plugin : IMvxPlugin
    {
        public void Load() => Mvx.RegisterSingleton<IMvxReachability>(new MvxReachability());
    }

    /// <summary>The device's network reaches this machine and the hosts routed to it, nothing else.</summary>
    public class MvxReachability : IMvxReachability
    {
        public bool IsHostReachable(string host) => ModernHttpClient.DeviceNetwork.IsReachable(host);
    }
}

namespace MvvmCross.Plugins.ResourceLoader.Droid
{
    public class Plugin : IMvxPlugin
    {
        public void Load() => Mvx.RegisterSingleton<IMvxResourceLoader>(new MvxAndroidResourceLoader());
    }

    /// <summary>Resources are the app's assets (Context.Assets).</summary>
    public class MvxAndroidResourceLoader : IMvxResourceLoader
    {
        private static Android.Content.Res.AssetManager Assets => Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext.Assets;

        public bool ResourceExists(string resourcePath)
        {
            try
            {
                Assets.Open(resourcePath).Dispose();
                return true;
            }
            catch (Java.IO.FileNotFoundException)
            {
                return false;
            }
        }

        public string GetTextResource(string resourcePath)
        {
            using (var reader = new StreamReader(Assets.Open(resourcePath)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}

namespace MvvmCross.Plugins.PictureChooser.Droid
{
    public class Plugin : IMvxPlugin
    {
        public void Load() => Mvx.RegisterType<IMvxPictureChooserTask, MvxPictureChooserTask>();
    }

    /// <summary>
    /// Camera: MediaStore.ActionImageCapture with ExtraOutput (a file URI string) to write to; gallery:
    /// ActionGetContent for image/*. On Ok the picture (the result's Data URI, else the camera file) is
    /// scaled to maxPixelDimension and JPEG-compressed at percentQuality.
    /// </summary>
    public class MvxPictureChooserTask : MvxAndroidTask, IMvxPictureChooserTask
    {
        private Request _pending;

        public void TakePicture(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled)
        {
            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mvx_camera_" + Guid.NewGuid().ToString("N") + ".jpg");
            var output = Android.Net.Uri.FromFile(new Java.IO.File(file));
            var intent = new Intent(MediaStore.ActionImageCapture);
            intent.PutExtra(MediaStore.ExtraOutput, output.ToString());
            Start(MvxIntentRequestCode.PickFromCamera, intent, new Request(maxPixelDimension, percentQuality, pictureAvailable, assumeCancelled, output));
        }

        public void ChoosePictureFromLibrary(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled)
        {
            var intent = new Intent(Intent.ActionGetContent);
            intent.SetType("image/*");
            Start(MvxIntentRequestCode.PickFromFile, intent, new Request(maxPixelDimension, percentQuality, pictureAvailable, assumeCancelled, null));
        }

        protected override void ProcessMvxIntentResult(MvxIntentResultEventArgs result)
        {
            var request = _pending;
            if (request == null || result.RequestCode != request.Code)
            {
                return;
            }
            _pending = null;
            Stream picture = null;
            if (result.ResultCode == Result.Ok)
            {
                try
                {
                    picture = Load(result.Data?.Data ?? request.Output, request.MaxPixelDimension, request.PercentQuality);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine("PictureChooser: " + e.Message);
                }
            }
            if (picture != null)
            {
                request.PictureAvailable(picture);
            }
            else
            {
                request.AssumeCancelled();
            }
        }

        private void Start(MvxIntentRequestCode code, Intent intent, Request request)
        {
            request.Code = (int)code;
            _pending = request;
            StartActivityForResult((int)code, intent);
        }

        private static Stream Load(Android.Net.Uri uri, int maxPixelDimension, int percentQuality)
        {
            if (uri == null)
            {
                return null;
            }
            Bitmap bitmap;
            using (var input = Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext.ContentResolver.OpenInputStream(uri))
            {
                bitmap = BitmapFactory.DecodeStream(input);
            }
            if (bitmap == null)
            {
                return null;
            }
            var ratio = Math.Min(1.0, maxPixelDimension / (double)Math.Max(bitmap.Width, bitmap.Height));
            if (ratio < 1.0)
            {
                bitmap = Bitmap.CreateScaledBitmap(bitmap, Math.Max(1, (int)(bitmap.Width * ratio)), Math.Max(1, (int)(bitmap.Height * ratio)), true);
            }
            var jpeg = new MemoryStream();
            bitmap.Compress(Bitmap.CompressFormat.Jpeg, percentQuality, jpeg);
            jpeg.Position = 0;
            return jpeg;
        }

        private sealed class Request
        {
            public Request(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled, Android.Net.Uri output)
            {
                MaxPixelDimension = maxPixelDimension;
                PercentQuality = percentQuality;
                PictureAvailable = pictureAvailable;
                AssumeCancelled = assumeCancelled;
                Output = output;
            }

            public int Code { get; set; }
            public int MaxPixelDimension { get; }
            public int PercentQuality { get; }
            public Action<Stream> PictureAvailable { get; }
            public Action AssumeCancelled { get; }
            public Android.Net.Uri Output { get; }
        }
    }
}
