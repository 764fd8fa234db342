/*
 * Measures the distance between two coordinates with GeoCoordinatePortable, which returns metres,
 * and converts it to miles by default or to kilometres.
 */
using GeoCoordinatePortable;

namespace DradaTra.Mobile.Core.Utility
{
    /// <summary>
    /// Great-circle distance between two points.
    /// </summary>
    public static class GeoHelper
    {
        public enum GeoCodeCalcMeasurement
        {
            Miles,
            Kilometers
        }

        public static double CalcDistance(double lat1, double lng1, double lat2, double lng2, GeoCodeCalcMeasurement measurement = GeoCodeCalcMeasurement.Miles)
        {
            var metres = new GeoCoordinate(lat1, lng1).GetDistanceTo(new GeoCoordinate(lat2, lng2));
            // A mile is exactly 1609.344 metres, so 5000 metres gives about 3.107 miles, or 5
            // kilometres.
            return measurement == GeoCodeCalcMeasurement.Kilometers ? metres / 1000 : metres / 1609.344;
        }
    }
}
