/*
 * Represents a latitude and longitude pair that is read-only from outside, treating the exact
 * point 0,0, which Default also holds, as a missing or bad position.
 */
namespace DradaTra.Mobile.Core.DataModels
{
    public class Location
    {
        public double Latitude { get; private set; }
        public double Longitude { get; private set; }

        public static Location Default = new Location(0, 0);

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public bool IsBadLocation()
        {
            if (Latitude == 0 && Longitude == 0)
            {
                return true;
            }

            return false;
        }
    }
}
