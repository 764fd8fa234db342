/*
 * Starts a lookup without returning a task; results arrive only through GetNearbyReportsComplete,
 * so subscribe before calling.
 */
using System;
using DradaTra.Mobile.Core.EventArguments;

namespace DradaTra.Mobile.Core.DataProviders.Interfaces
{
    public interface INearbyReports
    {
        event EventHandler<NearbyReportsEventArgs> GetNearbyReportsComplete;
        void GetNearbyReportsAsync(double lat, double lng, bool canSeeUnapproved, string appKey, bool showForMyLAOnly, int authorityId);
    }
}
