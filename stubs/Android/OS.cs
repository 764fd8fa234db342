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
    /// <summary>
    /// Bundle holds its values in a dictionary. Looper keeps a queue of actions that Handler,
    /// LooperSynchronizationContext and RunOrPost fill from any thread; they run only when the main
    /// thread calls RunPending, which prepares the looper on first use. Send blocks its caller
    /// until the main thread has run the callback.
    /// </summary>
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle() { }

        public object Get(string key) => _values.TryGetValue(key, out var v) ? v : null;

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

        public string GetString(string key) => Get(key) as string;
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
        public static class VERSION
        {
            /// <summary>
            /// Always reports API 28, unlike Android, which reports the device's own level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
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
    /// pumps with RunPending().
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        private static readonly Looper _main = new Looper();
        private readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();
        private System.Threading.Thread _thread;

        private Looper() { }

        public static Looper MainLooper => _main;

        /// <summary>Makes the calling thread the main thread and installs its SynchronizationContext.</summary>
        public static void PrepareMainLooper()
        {
            _main._thread = System.Threading.Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(_main));
        }

        public bool IsCurrentThread => _thread != null && _thread == System.Threading.Thread.CurrentThread;

        /// <summary>Number of actions waiting to run.</summary>
        public int PendingCount => _queue.Count;

        internal void Enqueue(Action action)
        {
            _queue.Enqueue(action);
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
