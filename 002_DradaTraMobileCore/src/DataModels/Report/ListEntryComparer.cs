/*
 * Orders list entries by straight-line distance from a fixed origin, so sorting puts the nearest
 * entries first.
 */
using GeoCoordinatePortable;
using System.Collections.Generic;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class ListEntryComparer : IComparer<IListEntryWrapper>
    {
        readonly GeoCoordinate _origin;

        public ListEntryComparer(Location origin)
        {
            // The origin is fixed at construction. A new comparer is needed for a new position.
            _origin = new GeoCoordinate(origin.Latitude, origin.Longitude);
        }

        public int Compare(IListEntryWrapper x, IListEntryWrapper y)
        {
            // Both distances are measured to the same origin, in metres, and recomputed on every
            // comparison.
            var distanceX = new GeoCoordinate(x.ListEntry.Latitude, x.ListEntry.Longitude).GetDistanceTo(_origin);
            var distanceY = new GeoCoordinate(y.ListEntry.Latitude, y.ListEntry.Longitude).GetDistanceTo(_origin);

            // Ascending order. Equal distances compare as 0.
            return distanceX.CompareTo(distanceY);
        }
    }
}
