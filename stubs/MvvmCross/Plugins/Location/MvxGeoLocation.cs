// Stand-in for MvvmCross's MvxGeoLocation and MvxCoordinates (Location plugin).
using System;

namespace MvvmCross.Plugins.Location
{
    public class MvxCoordinates
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double? Altitude { get; set; }

        public double? Accuracy { get; set; }

        public double? Heading { get; set; }

        public double? HeadingAccuracy { get; set; }

        public double? Speed { get; set; }
    }

    public class MvxGeoLocation
    {
        public MvxGeoLocation()
        {
            Coordinates = new MvxCoordinates();
        }

        public MvxCoordinates Coordinates { get; set; }

        public DateTimeOffset Timestamp { get; set; }
    }
}
