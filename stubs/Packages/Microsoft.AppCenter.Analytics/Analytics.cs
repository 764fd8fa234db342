// Stand-in for Microsoft.AppCenter.Analytics (plain: an analytics service is not rebuilt, events are dropped).
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
        }
    }
}
