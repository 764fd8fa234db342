/*
 * Extends a map point with optional position accuracy, heading, heading accuracy and speed, each
 * null when the source gave no value; all are set once in the constructor and are read-only from
 * outside.
 */
namespace DradaTra.Mobile.Core.DataModels
{
    public class GpsLocation : Location
    {
        public GpsLocation(double latitude, double longitude, double? locationAccuracy, double? heading, double? headingAccuracy, double? speed) : base(latitude, longitude)
        {
            LocationAccuracy = locationAccuracy;
            Heading = heading;
            HeadingAccuracy = headingAccuracy;
            Speed = speed;
        }

        public double? LocationAccuracy { get; private set; }

        public double? Heading { get; private set; }

        public double? HeadingAccuracy { get; private set; }

        public double? Speed { get; private set; }

    }
}
