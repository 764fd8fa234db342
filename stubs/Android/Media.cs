// Stand-in for Xamarin.Android's Android.Media and Android.Provider: video duration from the MP4 header, blank video thumbnails, media intents and a stable Settings.Secure device id.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.Provider;

namespace Android.Media
{
    /// <summary>
    /// Reports a video's duration by reading the file's mvhd box and returns blank black
    /// thumbnails. Settings.Secure android_id gets a value hashed from the host machine and user
    /// names, kept in the resolver's settings.
    /// </summary>
    public enum MetadataKey
    {
        Duration = 9,
        VideoHeight = 19,
        VideoWidth = 18
    }

    /// <summary>Reads the duration from an MP4/3GP/MOV movie header (mvhd); other files have no duration (null), as on Android.</summary>
    public class MediaMetadataRetriever : Java.Lang.Object
    {
        private string _path;

        public void SetDataSource(string path)
        {
            if (!File.Exists(path))
            {
                throw new ArgumentException("File not found: " + path);
            }
            _path = path;
        }

        public string ExtractMetadata(MetadataKey keyCode)
        {
            // Only the duration is read; width, height and every other key give null here, unlike
            // Android, which reports them for video files.
            return keyCode == MetadataKey.Duration ? ReadDurationMs(File.ReadAllBytes(_path))?.ToString() : null;
        }

        public void Release() => _path = null;

        private static long? ReadDurationMs(byte[] data)
        {
            for (var i = 4; i + 28 <= data.Length; i++)
            {
                if (data[i] != 'm' || data[i + 1] != 'v' || data[i + 2] != 'h' || data[i + 3] != 'd')
                {
                    continue;
                }
                var version = data[i + 4];
                var at = i + 8 + (version == 1 ? 16 : 8);
                long timescale = ReadUInt(data, at, 4);
                long duration = version == 1 ? ReadUInt(data, at + 4, 8) : ReadUInt(data, at + 4, 4);
                return timescale > 0 ? duration * 1000 / timescale : 0;
            }
            return null;
        }

        private static long ReadUInt(byte[] data, int at, int length)
        {
            long value = 0;
            for (var i = 0; i < length && at + i < data.Length; i++)
            {
                value = (value << 8) | data[at + i];
            }
            return value;
        }
    }

    /// <summary>No video decoder exists here: a video thumbnail is a blank frame of the kind's size.</summary>
    public static class ThumbnailUtils
    {
        public static Bitmap CreateVideoThumbnail(string filePath, ThumbnailKind kind)
        {
            if (!File.Exists(filePath))
            {
                return null;
            }
            var bitmap = kind == ThumbnailKind.MicroKind ? Bitmap.CreateBitmap(96, 96, Bitmap.Config.Argb8888) : Bitmap.CreateBitmap(512, 384, Bitmap.Config.Argb8888);
            new Canvas(bitmap).DrawColor(Color.Black);
            return bitmap;
        }
    }
}

namespace Android.Provider
{
    public enum ThumbnailKind
    {
        MiniKind = 1,
        FullScreenKind = 2,
        MicroKind = 3
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ActionVideoCapture = "android.media.action.VIDEO_CAPTURE";
        public const string ExtraOutput = "output";
    }

    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>android_id defaults to a stable id derived from this machine and user.</summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                lock (resolver.SecureSettings)
                {
                    if (!resolver.SecureSettings.TryGetValue(name, out var value) && name == AndroidId)
                    {
                        using (var sha = SHA256.Create())
                        {
                            var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                            value = BitConverter.ToString(hash, 0, 8).Replace("-", string.Empty).ToLowerInvariant();
                        }
                        resolver.SecureSettings[name] = value;
                    }
                    return value;
                }
            }
        }
    }
}
