// Stand-in for Xamarin.Android's Android.OS: bundles, build info and the main-thread Looper that the device pumps (with a SynchronizationContext for await).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Android.Runtime;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle() { }

        public Bundle(Bundle other)
        {
            PutAll(other);
        }

        public bool IsEmpty => _values.Count == 0;
        public int Size() => _values.Count;
        public ICollection<string> KeySet() => _values.Keys;
        public bool ContainsKey(string key) => _values.ContainsKey(key);
        public object Get(string key) => _values.TryGetValue(key, out var v) ? v : null;
        public void Remove(string key) => _values.Remove(key);
        public void Clear() => _values.Clear();

        public void PutAll(Bundle other)
        {
            if (other == null)
            {
                return;
            }
            foreach (var pair in other._values)
            {
                _values[pair.Key] = pair.Value;
            }
        }

        internal void Put(string key, object value) => _values[key] = value;

        public void PutString(string key, string value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);
        public void PutLong(string key, long value) => Put(key, value);
        public void PutBoolean(string key, bool value) => Put(key, value);
        public void PutDouble(string key, double value) => Put(key, value);
        public void PutStringArray(string key, string[] value) => Put(key, value);

        public string GetString(string key) => Get(key) as string;
        public string GetString(string key, string defaultValue) => Get(key) as string ?? defaultValue;
        public int GetInt(string key, int defaultValue = 0) => Get(key) is int v ? v : defaultValue;
        public long GetLong(string key, long defaultValue = 0) => Get(key) is long v ? v : defaultValue;
        public bool GetBoolean(string key, bool defaultValue = false) => Get(key) is bool v ? v : defaultValue;
        public double GetDouble(string key, double defaultValue = 0) => Get(key) is double v ? v : defaultValue;
        public string[] GetStringArray(string key) => Get(key) as string[];
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        O = 26,
        P = 28
    }

    public static class Build
    {
        public const string Manufacturer = "stand-in";
        public const string Model = "text device";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
            public const string Release = "9";
        }
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    /// <summary>
    /// The main thread's message queue. The device calls PrepareMainLooper() on its UI thread, then
    /// pumps with RunPending()/RunUntil(...) or blocks in Loop() until Quit().
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        private static readonly Looper _main = new Looper();
        private readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();
        private readonly AutoResetEvent _signal = new AutoResetEvent(false);
        private System.Threading.Thread _thread;
        private volatile bool _quit;

        private Looper() { }

        public static Looper MainLooper => _main;

        public static Looper MyLooper() => _main.IsCurrentThread ? _main : null;

        /// <summary>Makes the calling thread the main thread and installs its SynchronizationContext.</summary>
        public static void PrepareMainLooper()
        {
            _main._thread = System.Threading.Thread.CurrentThread;
            _main._quit = false;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(_main));
        }

        /// <summary>Runs queued work on the calling (main) thread until Quit() is called.</summary>
        public static void Loop()
        {
            if (_main._thread == null)
            {
                PrepareMainLooper();
            }
            while (!_main._quit)
            {
                _main.RunPending();
                _main._signal.WaitOne(100);
            }
        }

        public bool IsCurrentThread => _thread != null && _thread == System.Threading.Thread.CurrentThread;

        /// <summary>Number of actions waiting to run.</summary>
        public int PendingCount => _queue.Count;

        public void Quit()
        {
            _quit = true;
            _signal.Set();
        }

        internal void Enqueue(Action action)
        {
            _queue.Enqueue(action);
            _signal.Set();
        }

        /// <summary>Runs the action now when called on the main thread, otherwise queues it.</summary>
        internal void RunOrPost(Action action)
        {
            if (IsCurrentThread)
            {
                action();
            }
            else
            {
                Enqueue(action);
            }
        }

        /// <summary>Runs everything queued (including work queued meanwhile); returns how many ran.</summary>
        public int RunPending()
        {
            if (_thread == null)
            {
                PrepareMainLooper();
            }
            if (!IsCurrentThread)
            {
                throw new InvalidOperationException("RunPending must be called on the main thread.");
            }
            var count = 0;
            while (_queue.TryDequeue(out var action))
            {
                count++;
                try
                {
                    action();
                }
                catch (Exception e) when (AndroidEnvironment.RaiseUnhandled(e))
                {
                }
            }
            return count;
        }

        /// <summary>Pumps until the condition holds or the timeout passes; returns the condition's last value.</summary>
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                RunPending();
                if (condition())
                {
                    return true;
                }
                var left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero)
                {
                    return false;
                }
                _signal.WaitOne(left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
            }
        }

        /// <summary>Pumps until the task completes (or the timeout passes), then returns its result.</summary>
        public T RunUntilComplete<T>(Task<T> task, TimeSpan timeout)
        {
            RunUntil(() => task.IsCompleted, timeout);
            return task.IsCompleted ? task.GetAwaiter().GetResult() : throw new TimeoutException();
        }
    }

    /// <summary>Sends await continuations back to the main Looper.</summary>
    public sealed class LooperSynchronizationContext : SynchronizationContext
    {
        private readonly Looper _looper;

        public LooperSynchronizationContext(Looper looper)
        {
            _looper = looper;
        }

        public override void Post(SendOrPostCallback d, object state) => _looper.Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (_looper.IsCurrentThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                ExceptionDispatchInfo error = null;
                _looper.Enqueue(() =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                });
                done.Wait();
                error?.Throw();
            }
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    public class Handler : Java.Lang.Object
    {
        public Handler() : this(Looper.MainLooper) { }

        public Handler(Looper looper)
        {
            Looper = looper;
        }

        public Looper Looper { get; }

        public bool Post(Action action)
        {
            Looper.Enqueue(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis))).ContinueWith(_ => Looper.Enqueue(action));
            return true;
        }
    }
}
