// Stand-in for the device's network activity indicator: counts the app's HTTP requests in flight, so input waits for their answers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace DradaTra.Device
{
    /// <summary>Listens to HttpClient's diagnostic events (request start and stop).</summary>
    internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static int _inFlight;

        static HttpWatch()
        {
            DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        public static int InFlight => Volatile.Read(ref _inFlight);

        /// <summary>Starts listening (the first use of the class subscribes).</summary>
        public static void Listen() { }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this);
            }
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                Interlocked.Increment(ref _inFlight);
            }
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Decrement(ref _inFlight);
            }
        }

        public void OnCompleted() { }

        public void OnError(Exception error) { }
    }
}
