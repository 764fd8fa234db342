// Stand-in for the Android device: starts the app, runs activity lifecycles, intents and the back stack, and takes typed input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Uri = Android.Net.Uri;

namespace DradaTra.Device
{
    /// <summary>
    /// The device: Start() on the thread that then calls Input(); each Input runs one command and
    /// pumps the main Looper until the app is idle; Screen() is the current screen as text.
    /// </summary>
    public sealed partial class Phone : IAndroidHost
    {
        private readonly List<Entry> _stack = new List<Entry>();
        private readonly List<Dialog> _dialogs = new List<Dialog>();
        private readonly List<string> _notes = new List<string>();
        private readonly SortedDictionary<int, Notification> _notifications = new SortedDictionary<int, Notification>();
        private readonly Dictionary<Type, Service> _services = new Dictionary<Type, Service>();
        private readonly HashSet<string> _granted = new HashSet<string>();
        private readonly Assembly _app;
        private Handler _handler;
        private Type _launcher;
        private int _changes;

        /// <param name="home">Folder for the app's Personal folder (HOME), so runs keep their own lcs.sqlite; null keeps HOME.</param>
        /// <param name="app">The app assembly; default DradaTra.LoveCleanStreets.Droid.</param>
        public Phone(string home = null, Assembly app = null)
        {
            if (home != null)
            {
                Directory.CreateDirectory(home);
                Environment.SetEnvironmentVariable("HOME", Path.GetFullPath(home));
            }
            // The app's private files folder (its Personal folder) always exists on a device.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
            _app = app ?? Assembly.Load(new AssemblyName("DradaTra.LoveCleanStreets.Droid"));
        }

        /// <summary>Longest wait for the app to settle after an input.</summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);

        /// <summary>How long nothing must happen before the app counts as idle.</summary>
        public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(300);

        public Application App { get; private set; }

        /// <summary>True once the back stack is empty (the app was left).</summary>
        public bool Closed { get; private set; }

        /// <summary>The resumed activity, or null.</summary>
        public Activity Top => _stack.LastOrDefault()?.Activity;

        /// <summary>The activities on the back stack, bottom first.</summary>
        public IList<Activity> Activities => _stack.Where(e => e.Activity != null).Select(e => e.Activity).ToList();

        /// <summary>The dialog in front, or null.</summary>
        public Dialog Dialog => _dialogs.LastOrDefault();

        /// <summary>Creates the [Application] class, starts the MainLauncher activity and waits until idle.</summary>
        public void Start()
        {
            HttpWatch.Listen();
            Looper.PrepareMainLooper();
            _handler = new Handler(Looper.MainLooper);
            Application.Host = this;
            var types = _app.GetTypes().Where(t => !t.IsAbstract).ToList();
            var appType = types.FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null)
                ?? types.FirstOrDefault(t => typeof(Application).IsAssignableFrom(t)) ?? typeof(Application);
            _launcher = types.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && (t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher ?? false))
                ?? throw new InvalidOperationException("The app has no [Activity(MainLauncher = true)].");
            App = (Application)Create(appType);
            App.OnCreate();
            var intent = new Intent(App, _launcher).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).AddFlags(ActivityFlags.NewTask);
            App.StartActivity(intent);
            Pump();
        }

        /// <summary>Runs one typed command (see Program), then waits until the app is idle.</summary>
        public void Input(string line)
        {
            _notes.Clear();
            line = line.Trim();
            var space = line.IndexOf(' ');
            var command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            try
            {
                Run(command, rest);
            }
            finally
            {
                Pump();
            }
        }

        private void Run(string command, string rest)
        {
            switch (command)
            {
                case "":
                    break;
                case "tap":
                    Tap(Unquote(rest));
                    break;
                case "text":
                    var split = SplitFirst(rest);
                    var view = FindView(split.Item1) ?? throw new InvalidOperationException("No view " + split.Item1 + " on the screen.");
                    if (view is Android.Support.V7.Widget.SearchView search)
                    {
                        search.SetQuery(Unquote(split.Item2), true);
                    }
                    else
                    {
                        view.RequestFocus();
                        ((view as TextView) ?? throw new InvalidOperationException(split.Item1 + " takes no text.")).Text = Unquote(split.Item2);
                    }
                    break;
                case "item":
                    var parts = SplitFirst(rest);
                    Item(parts.Item1, int.Parse(parts.Item2, CultureInfo.InvariantCulture));
                    break;
                case "back":
                    Back();
                    break;
                case "menu":
                    Menu(Unquote(rest));
                    break;
                case "gps":
                    var numbers = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
                    if (numbers.Length < 2)
                    {
                        throw new ArgumentException("gps <lat> <lng> [accuracy]");
                    }
                    LocationManager.Inject(new Location(LocationManager.GpsProvider)
                    {
                        Latitude = numbers[0],
                        Longitude = numbers[1],
                        Accuracy = numbers.Length > 2 ? (float)numbers[2] : 10f
                    });
                    break;
                case "pick":
                    Pick(Unquote(rest));
                    break;
                case "push":
                    Push(rest);
                    break;
                default:
                    throw new ArgumentException("Unknown command " + command + "; use tap, text, item, back, menu, gps, pick, push or quit.");
            }
        }

        #region Commands

        private void Tap(string target)
        {
            var dialog = Dialog;
            if (dialog is AlertDialog alert)
            {
                foreach (var which in new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral })
                {
                    if (Same(alert.GetButtonText(which), target))
                    {
                        alert.PerformButtonClick(which);
                        return;
                    }
                }
                var index = Array.FindIndex(alert.Items ?? new string[0], i => Same(i, target));
                if (index >= 0)
                {
                    alert.PerformItemClick(index);
                    return;
                }
            }
            var view = FindView(target);
            if (view != null)
            {
                Click(view);
                return;
            }
            var notification = _notifications.FirstOrDefault(n => Same(n.Value.ContentTitle, target) || Same(n.Value.ContentText, target));
            if (notification.Value != null)
            {
                if (notification.Value.AutoCancel)
                {
                    _notifications.Remove(notification.Key);
                }
                notification.Value.ContentIntent?.Send();
                return;
            }
            throw new InvalidOperationException("Nothing to tap named " + target + " on the screen.");
        }

        private void Click(View view)
        {
            if (!view.Enabled)
            {
                _notes.Add("(" + Name(view) + " is disabled: nothing happens)");
                return;
            }
            if (view is Android.Support.V4.Widget.SwipeRefreshLayout refresh)
            {
                refresh.PerformRefresh();
                return;
            }
            if (!view.PerformClick() && !(view is CompoundButton))
            {
                _notes.Add("(" + Name(view) + " does nothing when tapped)");
            }
        }

        private void Item(string listName, int n)
        {
            var list = FindView(listName) as ViewGroup ?? throw new InvalidOperationException("No list " + listName + " on the screen.");
            if (list is ViewPager pager)
            {
                pager.SetCurrentItem(n - 1, false);
                return;
            }
            var items = Children(list).Where(c => c.Visibility == ViewStates.Visible).ToList();
            if (n < 1 || n > items.Count)
            {
                throw new ArgumentException(listName + " has " + items.Count + " items.");
            }
            var child = items[n - 1];
            if (child.PerformClick())
            {
                return;
            }
            // A list without per-item click handlers runs its ItemClick command with the item's data.
            var command = list.GetType().GetProperty("ItemClick")?.GetValue(list) as ICommand;
            var data = child.GetType().GetProperty("DataContext")?.GetValue(child);
            if (command != null && command.CanExecute(data))
            {
                command.Execute(data);
            }
        }

        private void Menu(string name)
        {
            var activity = Top ?? throw new InvalidOperationException("No activity is showing.");
            if (Same(name, "home"))
            {
                activity.PerformOptionsItemSelected(Android.Resource.Id.Home);
                return;
            }
            var menu = activity.OptionsMenu ?? activity.PerformCreateOptionsMenu();
            var item = Enumerable.Range(0, menu?.Size() ?? 0).Select(i => menu.GetItem(i))
                .FirstOrDefault(i => i.IsVisible && (Same(IdName(i.ItemId), name) || Same(i.Title, name)))
                ?? throw new InvalidOperationException("No menu item " + name + ".");
            // An item the activity does not handle opens its action view (e.g. a SearchView), as Android does.
            if (!activity.PerformOptionsItemSelected(item) && item is OptionsMenuItem actionItem && actionItem.ActionView != null)
            {
                actionItem.ExpandActionView();
            }
        }

        /// <summary>The options menu items whose action view is open.</summary>
        private IEnumerable<OptionsMenuItem> ExpandedItems()
        {
            var menu = Top?.OptionsMenu;
            return Enumerable.Range(0, menu?.Size() ?? 0).Select(i => menu.GetItem(i)).OfType<OptionsMenuItem>().Where(i => i.IsActionViewExpanded);
        }

        private void Back()
        {
            var dialog = Dialog;
            if (dialog != null)
            {
                if (dialog.Cancelable)
                {
                    dialog.Cancel();
                }
                return;
            }
            var top = _stack.LastOrDefault();
            var expanded = ExpandedItems().FirstOrDefault();
            if (expanded != null)
            {
                // Back first closes an open action view.
                expanded.CollapseActionView();
            }
            else if (top?.Outside == true)
            {
                Close(top);
            }
            else
            {
                top?.Activity.PerformBackPressed();
            }
        }

        /// <summary>Answers the pending camera or gallery request with the file.</summary>
        private void Pick(string file)
        {
            var top = _stack.LastOrDefault();
            if (top == null || !top.Outside)
            {
                throw new InvalidOperationException("No camera or gallery request is waiting.");
            }
            var path = Path.GetFullPath(file);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("No file " + path);
            }
            var output = top.Intent.Extras?.Get(MediaStore.ExtraOutput);
            var outputPath = (output as Uri)?.Path ?? (output is string s ? Uri.Parse(s).Path : null);
            if (outputPath != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(outputPath));
                File.Copy(path, outputPath, true);
                path = outputPath;
            }
            top.ResultCode = Result.Ok;
            top.ResultData = new Intent().SetData(Uri.FromFile(new Java.IO.File(path)));
            Close(top);
        }

        /// <summary>A GCM message: the app's receiver for the RECEIVE action gets it with the "json" extra.</summary>
        private void Push(string json)
        {
            const string action = "com.google.android.c2dm.intent.RECEIVE";
            var receiver = _app.GetTypes().FirstOrDefault(t => !t.IsAbstract && typeof(BroadcastReceiver).IsAssignableFrom(t)
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)))
                ?? throw new InvalidOperationException("The app has no receiver for " + action + ".");
            ((BroadcastReceiver)Create(receiver)).OnReceive(App, new Intent(action).PutExtra("json", json));
        }

        #endregion

        #region Back stack

        private sealed class Entry
        {
            public Activity Activity;
            public Intent Intent;
            public Activity Caller;
            public int? RequestCode;
            public Result ResultCode = Result.Canceled;
            public Intent ResultData;

            /// <summary>An outside app (camera, gallery) waiting for pick or back.</summary>
            public bool Outside => Activity == null;
        }

        private void Post(Action action)
        {
            Interlocked.Increment(ref _changes);
            _handler.Post(action);
        }

        private void Launch(Context from, Intent intent, int? requestCode)
        {
            var type = intent.Component?.Type ?? (intent.Component != null ? _app.GetType(intent.Component.ClassName) : null);
            // An intent that names no activity of the app counts as handled by another app and is
            // only noted, with an empty entry pushed when a result is expected. Android instead
            // starts whichever app resolves the intent, or throws ActivityNotFoundException when
            // none does.
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                _notes.Add("(opens outside app: " + string.Join(" ", new[] { intent.Action, intent.Data?.ToString(), intent.Type }.Where(p => !string.IsNullOrEmpty(p))) + ")");
                if (requestCode != null)
                {
                    var caller = _stack.LastOrDefault();
                    Pause(caller);
                    Stop(caller);
                    _stack.Add(new Entry { Intent = intent, Caller = from as Activity, RequestCode = requestCode });
                }
                return;
            }
            var singleTop = intent.Flags.HasFlag(ActivityFlags.SingleTop) || type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == LaunchMode.SingleTop;
            if (intent.Flags.HasFlag(ActivityFlags.NewTask) && intent.Flags.HasFlag(ActivityFlags.ClearTask))
            {
                foreach (var old in _stack.AsEnumerable().Reverse().ToList())
                {
                    _stack.Remove(old);
                    Destroy(old);
                }
            }
            else if (intent.Flags.HasFlag(ActivityFlags.ClearTop) && _stack.Any(e => e.Activity?.GetType() == type))
            {
                var index = _stack.FindLastIndex(e => e.Activity?.GetType() == type);
                foreach (var above in _stack.Skip(index + 1).Reverse().ToList())
                {
                    _stack.Remove(above);
                    Destroy(above);
                }
                if (singleTop)
                {
                    Bring(_stack[index], a => a.PerformNewIntent(intent));
                    return;
                }
                Destroy(_stack[index]);
                _stack.RemoveAt(index);
            }
            else if (singleTop && Top?.GetType() == type)
            {
                Top.PerformPause();
                Top.PerformNewIntent(intent);
                Top.PerformResume();
                return;
            }
            var previous = _stack.LastOrDefault();
            Pause(previous);
            var activity = (Activity)Create(type);
            activity.Intent = intent;
            var entry = new Entry { Activity = activity, Intent = intent, Caller = requestCode != null ? from as Activity : null, RequestCode = requestCode };
            _stack.Add(entry);
            Closed = false;
            try
            {
                activity.PerformCreate(null);
                if (!activity.IsFinishing)
                {
                    activity.PerformStart();
                    activity.PerformResume();
                    activity.PerformCreateOptionsMenu();
                }
            }
            catch
            {
                _stack.Remove(entry);
                Bring(previous, null);
                throw;
            }
            if (previous != null && _stack.Contains(previous))
            {
                if (previous.Activity != null && (previous.Activity.IsFinishing || NoHistory(previous)))
                {
                    _stack.Remove(previous);
                    Destroy(previous);
                }
                else
                {
                    Stop(previous);
                }
            }
        }

        private static bool NoHistory(Entry entry)
        {
            return entry.Intent.Flags.HasFlag(ActivityFlags.NoHistory) || (entry.Activity.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory ?? false);
        }

        /// <summary>Takes the entry off the stack; when it was on top, the one below comes back with its result.</summary>
        private void Close(Entry entry)
        {
            var index = _stack.IndexOf(entry);
            if (index < 0)
            {
                return;
            }
            var wasTop = index == _stack.Count - 1;
            Pause(entry);
            _stack.RemoveAt(index);
            if (entry.Activity != null)
            {
                entry.ResultCode = entry.Activity.ResultCode;
                entry.ResultData = entry.Activity.ResultData;
            }
            if (wasTop)
            {
                var below = _stack.LastOrDefault();
                Bring(below, a =>
                {
                    if (entry.RequestCode != null && a == entry.Caller)
                    {
                        a.PerformActivityResult(entry.RequestCode.Value, entry.ResultCode, entry.ResultData);
                    }
                });
            }
            Destroy(entry);
            if (_stack.Count == 0)
            {
                Closed = true;
            }
        }

        /// <summary>Brings a stopped or paused activity back to the front; beforeResume runs between start and resume.</summary>
        private void Bring(Entry entry, Action<Activity> beforeResume)
        {
            var activity = entry?.Activity;
            if (activity == null)
            {
                return;
            }
            if (activity.State == ActivityState.Stopped)
            {
                activity.PerformRestart();
            }
            else if (activity.State == ActivityState.Resumed)
            {
                activity.PerformPause();
            }
            beforeResume?.Invoke(activity);
            activity.PerformResume();
            activity.PerformCreateOptionsMenu();
        }

        private static void Pause(Entry entry)
        {
            if (entry?.Activity?.State == ActivityState.Resumed)
            {
                entry.Activity.PerformPause();
            }
        }

        private static void Stop(Entry entry)
        {
            var state = entry?.Activity?.State;
            if (state == ActivityState.Paused || state == ActivityState.Started || state == ActivityState.Created)
            {
                entry.Activity.PerformStop();
            }
        }

        private void Destroy(Entry entry)
        {
            Pause(entry);
            Stop(entry);
            if (entry.Activity != null && !entry.Activity.IsDestroyed)
            {
                entry.Activity.PerformDestroy();
                _dialogs.RemoveAll(d => d.Context == entry.Activity);
            }
        }

        #endregion

        #region IAndroidHost

        void IAndroidHost.StartActivity(Context from, Intent intent, int? requestCode) => Post(() => Launch(from, intent, requestCode));

        void IAndroidHost.FinishActivity(Activity activity) => Post(() => Close(_stack.FirstOrDefault(e => e.Activity == activity)));

        void IAndroidHost.StartService(Context from, Intent intent)
        {
            Post(() =>
            {
                var type = intent.Component?.Type;
                if (type == null || !typeof(Service).IsAssignableFrom(type))
                {
                    _notes.Add("(no service for " + intent + ")");
                    return;
                }
                Service service;
                lock (_services)
                {
                    // One instance per service type is made on the first start and kept in the map
                    // for the rest of the run; Android creates the service again after it has been
                    // stopped and destroyed.
                    if (!_services.TryGetValue(type, out service))
                    {
                        _services[type] = service = (Service)Create(type);
                    }
                }
                service.PerformStartCommand(intent);
            });
        }

        void IAndroidHost.ShowDialog(Dialog dialog) => Post(() => _dialogs.Add(dialog));

        void IAndroidHost.DismissDialog(Dialog dialog) => Post(() => _dialogs.Remove(dialog));

        void IAndroidHost.ShowToast(Toast toast)
        {
            var text = toast.Text;
            Post(() => _notes.Add("toast: " + text));
        }

        void IAndroidHost.Notify(int id, Notification notification) => Post(() => _notifications[id] = notification);

        /// <summary>
        /// Every requested permission is granted and remembered without the prompt Android shows;
        /// the result still reaches the activity later, through the main looper.
        /// </summary>
        void IAndroidHost.RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Post(() =>
            {
                lock (_granted)
                {
                    _granted.UnionWith(permissions);
                }
                _notes.Add("(permission granted: " + string.Join(", ", permissions.Select(p => p.Substring(p.LastIndexOf('.') + 1))) + ")");
                activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Permission.Granted).ToArray());
            });
        }

        /// <summary>
        /// Only permissions granted through RequestPermissions count here; Android also reports
        /// permissions granted at install, such as normal ones, as granted.
        /// </summary>
        Permission IAndroidHost.CheckSelfPermission(string permission)
        {
            lock (_granted)
            {
                return _granted.Contains(permission) ? Permission.Granted : Permission.Denied;
            }
        }

        /// <summary>The app's own activities, and any action for an outside app (browser, camera, gallery).</summary>
        bool IAndroidHost.CanResolveActivity(Intent intent) => intent.Component?.Type != null || !string.IsNullOrEmpty(intent.Action);

        #endregion

        #region Idle

        /// <summary>Pumps the main Looper until nothing happened for Quiet (or Timeout passed); errors go to the screen.</summary>
        public void Pump()
        {
            var end = DateTime.UtcNow + Timeout;
            var quietSince = DateTime.UtcNow;
            var changes = _changes;
            while (DateTime.UtcNow < end)
            {
                int ran;
                try
                {
                    ran = Looper.MainLooper.RunPending();
                }
                catch (Exception e)
                {
                    _notes.Add("error: " + Inner(e).Message);
                    ran = 1;
                }
                if (ran > 0 || changes != _changes || Busy)
                {
                    changes = _changes;
                    quietSince = DateTime.UtcNow;
                }
                else if (DateTime.UtcNow - quietSince >= Quiet)
                {
                    return;
                }
                Thread.Sleep(5);
            }
        }

        /// <summary>Work still running: queued messages, HTTP requests, intent services, the launcher's setup or a progress dialog.</summary>
        private bool Busy
        {
            get
            {
                if (Looper.MainLooper.PendingCount > 0 || HttpWatch.InFlight > 0 || Dialog is ProgressDialog)
                {
                    return true;
                }
                if (Top != null && Top.GetType() == _launcher && !Top.IsFinishing)
                {
                    return true;
                }
                lock (_services)
                {
                    return _services.Values.OfType<IntentService>().Any(s => !s.PendingWork.IsCompleted);
                }
            }
        }

        #endregion

        private static object Create(Type type)
        {
            try
            {
                return Activator.CreateInstance(type);
            }
            catch (TargetInvocationException e)
            {
                throw Inner(e);
            }
        }

        private static Exception Inner(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null)
            {
                e = e.InnerException;
            }
            return e;
        }

        private static bool Same(string a, string b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        private static string Unquote(string text)
        {
            text = text.Trim();
            return text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : text;
        }

        private static Tuple<string, string> SplitFirst(string text)
        {
            var space = text.IndexOf(' ');
            return space < 0 ? Tuple.Create(text, string.Empty) : Tuple.Create(text.Substring(0, space), text.Substring(space + 1).Trim());
        }
    }
}
