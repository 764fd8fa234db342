// Stand-in for Xamarin.Insights (plain: a crash-reporting service is not rebuilt, nothing is recorded).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin
{
    public static class Insights
    {
        /// <summary>Never raised: there are no stored crash reports.</summary>
        public static event EventHandler<bool> HasPendingCrashReport;

        /// <summary>The context is Android's application context.</summary>
        public static void Initialize(string apiKey, object appContext, bool ensureStartup = true)
        {
        }

        public static Task PurgePendingCrashReports()
        {
            return Task.CompletedTask;
        }

        public static void Report(Exception exception, IDictionary<string, string> extraData = null)
        {
        }
    }
}
