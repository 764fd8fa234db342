// Stand-in for the WindowsAzure.Messaging package: a notification hub that keeps its registrations in memory (no Azure here).
using System;
using System.Collections.Generic;
using Android.Content;

namespace WindowsAzure.Messaging
{
    /// <summary>
    /// Keeps registrations in a static in-memory list per hub path instead of registering with the
    /// Azure service; the connection string is only checked to be non-empty.
    /// </summary>
    public class Registration : Java.Lang.Object
    {
        internal Registration(string pnsHandle, string[] tags)
        {
            PNSHandle = pnsHandle;
            Tags = tags;
        }

        public string PNSHandle { get; }
        public string[] Tags { get; }
    }

    public class NotificationHub : Java.Lang.Object
    {
        private static readonly Dictionary<string, List<Registration>> Hubs = new Dictionary<string, List<Registration>>();
        private readonly string _path;

        public NotificationHub(string notificationHubPath, string connectionString, Context context)
        {
            if (string.IsNullOrEmpty(notificationHubPath) || string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentException("The hub path and connection string are required.");
            }
            _path = notificationHubPath;
        }

        public Registration Register(string pnsHandle, params string[] tags)
        {
            var registration = new Registration(pnsHandle, tags);
            lock (Hubs)
            {
                if (!Hubs.TryGetValue(_path, out var list))
                {
                    Hubs[_path] = list = new List<Registration>();
                }
                list.Add(registration);
            }
            return registration;
        }

        public void UnregisterAll(string pnsHandle)
        {
            lock (Hubs)
            {
                if (Hubs.TryGetValue(_path, out var list))
                {
                    list.RemoveAll(r => r.PNSHandle == pnsHandle);
                }
            }
        }
    }
}
