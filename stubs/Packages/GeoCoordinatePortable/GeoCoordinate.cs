// Stand-in for the GeoCoordinatePortable package's GeoCoordinate: great-circle (haversine) distance in metres.
using System;

namespace GeoCoordinatePortable
{
    public class GeoCoordinate
    {
        /// <summary>Earth radius used for distances: 6376500 m.</summary>
        private const double EarthRadiusInMetres = 6376500.0;

        /// <summary>
        /// Accepts any values; the package's setters throw ArgumentOutOfRangeException for latitude
        /// outside -90..90 or longitude outside -180..180.
        /// </summary>
        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double GetDistanceTo(GeoCoordinate other)
        {
            var lat1 = ToRadians(Latitude);
            var lat2 = ToRadians(other.Latitude);
            var dLat = lat2 - lat1;
            var dLng = ToRadians(other.Longitude - Longitude);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return EarthRadiusInMetres * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}
