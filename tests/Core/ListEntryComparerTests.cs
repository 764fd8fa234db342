/*
 * Checks that ListEntryComparer sorts list entries by their distance from a given Location,
 * nearest first. The entries are ApiReport objects wrapped by At, which sets only a description
 * and coordinates.
 */
using System.Collections.Generic;
using System.Linq;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using Xunit;

namespace DradaTra.Tests.Core
{
    public class ListEntryComparerTests
    {
        private static IListEntryWrapper At(string description, double latitude, double longitude)
        {
            // The comparer works from the coordinates, and the test reads the description back to
            // check the order.
            return new ApiReportWrapper(new ApiReport { Description = description, Latitude = latitude, Longitude = longitude }, null);
        }

        [Fact]
        public void OrdersEntriesNearestFirst()
        {
            // From Leeds: Bradford (~14 km), York (~34 km), London (~270 km), east and west mixed.
            var entries = new List<IListEntryWrapper>
            {
                At("London", 51.507, -0.128),
                At("York", 53.96, -1.08),
                At("Bradford", 53.795, -1.759)
            };

            // List.Sort orders the entries with the comparer built around a point near Leeds.
            entries.Sort(new ListEntryComparer(new Location(53.8, -1.55)));

            Assert.Equal(new[] { "Bradford", "York", "London" }, entries.Select(e => ((ApiReport)e.ListEntry).Description));
        }
    }
}
