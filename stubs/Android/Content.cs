// Stand-in for Xamarin.Android's Android.Content, Android.Content.PM and Android.Net: contexts, intents, content access and package info, handing activity and service starts on to Application.Host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Locations;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    /// <summary>Base of Application, Activity and Service; everything app-wide is shared.</summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string InputMethodService = "input_method";

        protected Context() { }

        protected Context(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual Context ApplicationContext => Application.Context;
        public virtual Resources Resources => Resources.Shared;
        public virtual AssetManager Assets => AssetManager.Shared;
        public virtual string PackageName => ResourceTable.PackageName;
        public virtual PackageManager PackageManager => PackageManager.Shared;
        public virtual ContentResolver ContentResolver => ContentResolver.Shared;

        /// <summary>The app's private files folder (the same folder as SpecialFolder.Personal).</summary>
        public virtual Java.IO.File FilesDir => new Java.IO.File(Environment.GetFolderPath(Environment.SpecialFolder.Personal));

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            // Only these four service names are recognized. Any other name, including ones Android
            // serves such as the connectivity or vibrator service, gives null here.
            switch (name)
            {
                case LayoutInflaterService:
                    return LayoutInflater.From(this);
                case LocationService:
                    return LocationManager.Shared;
                case NotificationService:
                    return NotificationManager.Shared;
                case InputMethodService:
                    return InputMethodManager.Shared;
                default:
                    return null;
            }
        }

        /// <summary>
        /// With no host set, this call does nothing. Android instead throws
        /// ActivityNotFoundException when no activity matches the intent.
        /// </summary>
        public virtual void StartActivity(Intent intent) => Application.Host?.StartActivity(this, intent, null);

        /// <summary>
        /// Here the intent's own Component is returned whether or not any service exists. Android
        /// returns the component of the service it actually started, or null when no such service
        /// exists.
        /// </summary>
        public virtual ComponentName StartService(Intent service)
        {
            Application.Host?.StartService(this, service);
            return service.Component;
        }

        /// <summary>
        /// With no host set, every permission reads as Granted. Android answers from what the app
        /// was actually granted.
        /// </summary>
        public virtual Permission CheckSelfPermission(string permission) => Application.Host?.CheckSelfPermission(permission) ?? Permission.Granted;

        public virtual string[] FileList()
        {
            var dir = FilesDir.Path;
            return Directory.Exists(dir) ? Directory.GetFiles(dir).Select(System.IO.Path.GetFileName).ToArray() : new string[0];
        }

        public virtual Stream OpenFileInput(string name)
        {
            var path = System.IO.Path.Combine(FilesDir.Path, name);
            if (!File.Exists(path))
            {
                throw new Java.IO.FileNotFoundException(path + " (No such file or directory)");
            }
            return File.OpenRead(path);
        }
    }

    /// <summary>Common base of Application, Activity and Service.</summary>
    public abstract class ContextWrapper : Context
    {
        protected ContextWrapper() { }

        protected ContextWrapper(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        NoHistory = 0x40000000,
        ClearTask = 0x8000,
        TaskOnHome = 0x4000,
        ReorderToFront = 0x20000
    }

    public enum IntentUriType
    {
        None = 0,
        Scheme = 1
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type) : this(context?.PackageName, type.FullName)
        {
            Type = type;
        }

        public ComponentName(string package, string className)
        {
            PackageName = package;
            ClassName = className;
        }

        public string PackageName { get; }
        public string ClassName { get; }

        /// <summary>The C# type of the component, when known (stand-in addition for the device).</summary>
        public Type Type { get; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";

        private readonly List<string> _categories = new List<string>();

        public Intent() { }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Uri uri) : this(action)
        {
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
        }

        public Intent(Intent other)
        {
            Action = other.Action;
            Data = other.Data;
            Type = other.Type;
            Component = other.Component;
            Flags = other.Flags;
            _categories.AddRange(other._categories);
            PutExtras(other.Extras);
        }

        public string Action { get; set; }
        public Uri Data { get; set; }
        public string Type { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public Intent Selector { get; private set; }

        /// <summary>The extras, or null when none were put.</summary>
        public Bundle Extras { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent SetClass(Context context, Type type) { Component = new ComponentName(context, type); return this; }
        public void SetSelector(Intent selector) => Selector = selector;
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { _categories.Add(category); return this; }

        private Intent PutValue(string name, object value)
        {
            (Extras ?? (Extras = new Bundle())).Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, string value) => PutValue(name, value);
        public Intent PutExtra(string name, int value) => PutValue(name, value);
        public Intent PutExtra(string name, bool value) => PutValue(name, value);

        public Intent PutExtras(Bundle extras)
        {
            if (extras != null)
            {
                (Extras ?? (Extras = new Bundle())).PutAll(extras);
            }
            return this;
        }

        public string GetStringExtra(string name) => Extras?.GetString(name);

        /// <summary>Reads an intent: URI (intent://HOST/PATH#Intent;scheme=S;package=P;S.key=value;end).</summary>
        public static Intent ParseUri(string uri, IntentUriType flags)
        {
            var intent = new Intent(ActionView);
            var hash = uri.IndexOf("#Intent;", StringComparison.Ordinal);
            var data = hash >= 0 ? uri.Substring(0, hash) : uri;
            string scheme = null;
            if (hash >= 0)
            {
                foreach (var part in uri.Substring(hash + 8).Split(';'))
                {
                    var eq = part.IndexOf('=');
                    if (eq < 0)
                    {
                        continue;
                    }
                    var key = part.Substring(0, eq);
                    var value = System.Uri.UnescapeDataString(part.Substring(eq + 1));
                    // A package key here only clears Component, whereas Android sets the intent's
                    // package. Only the S., i. and B. extra prefixes are read. Android also reads
                    // other typed prefixes and keys such as component and category, which this
                    // loop drops.
                    if (key == "scheme") scheme = value;
                    else if (key == "action") intent.Action = value;
                    else if (key == "package") intent.Component = null;
                    else if (key.StartsWith("S.", StringComparison.Ordinal)) intent.PutExtra(key.Substring(2), value);
                    else if (key.StartsWith("i.", StringComparison.Ordinal) && int.TryParse(value, out var i)) intent.PutExtra(key.Substring(2), i);
                    else if (key.StartsWith("B.", StringComparison.Ordinal)) intent.PutExtra(key.Substring(2), value == "true");
                }
            }
            if (data.StartsWith("intent:", StringComparison.Ordinal))
            {
                data = data.Substring(7);
                intent.Data = Uri.Parse((scheme ?? "http") + ":" + data);
            }
            else
            {
                intent.Data = Uri.Parse(data);
            }
            return intent;
        }

        public override string ToString() => $"Intent {{ act={Action} dat={Data} typ={Type} cmp={Component?.ClassName} flg={Flags} }}";
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public interface IDialogInterface
    {
    }

    /// <summary>Opens content by URI: file:// URIs and plain paths are read from disk.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Shared = new ContentResolver();
        internal readonly Dictionary<string, string> SecureSettings = new Dictionary<string, string>();

        public Stream OpenInputStream(Uri uri)
        {
            // The scheme is ignored and the URI's path is read straight from disk. A content URI
            // opens only if its path happens to exist as a file, whereas Android routes it through
            // its content provider.
            var path = uri?.Path;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new Java.IO.FileNotFoundException("No content provider: " + uri);
            }
            return File.OpenRead(path);
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Permission { get; set; }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        Sensor = 4,
        Nosensor = 5
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MatchDefaultOnly = 0x10000
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ResolveInfo(Intent intent)
        {
            Intent = intent;
        }

        /// <summary>The intent that resolved (stand-in addition).</summary>
        public Intent Intent { get; }
    }

    /// <summary>Resolves intents: explicit ones always, implicit ones when the host can handle them.</summary>
    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Shared = new PackageManager();

        public ResolveInfo ResolveActivity(Intent intent, PackageInfoFlags flags)
        {
            // Any explicit intent that carries a C# type resolves here without any manifest
            // lookup, unlike Android.
            var resolvable = intent.Component?.Type != null || (Application.Host?.CanResolveActivity(intent) ?? false);
            return resolvable ? new ResolveInfo(intent) : null;
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;
        private readonly System.Uri _uri;

        private Uri(string text)
        {
            _text = text ?? string.Empty;
            System.Uri.TryCreate(_text, UriKind.Absolute, out _uri);
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);

        /// <summary>The decoded path; a string without a scheme is taken as a path.</summary>
        public string Path
        {
            get
            {
                if (_uri == null)
                {
                    // A scheme-less string that does not start with a slash gives null here.
                    // Android's Uri gives that string's path part instead.
                    return _text.StartsWith("/", StringComparison.Ordinal) ? _text : null;
                }
                return _uri.IsFile ? _uri.LocalPath : System.Uri.UnescapeDataString(_uri.AbsolutePath);
            }
        }

        public override string ToString() => _text;
    }
}
