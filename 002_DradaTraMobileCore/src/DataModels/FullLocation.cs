/*
 * A Location that also carries an address string, which is empty when the object is built from a
 * bare Location.
 */
namespace DradaTra.Mobile.Core.DataModels
{
    public class FullLocation:Location
    {
        public FullLocation(double latitude, double longitude, string address) : base(latitude, longitude)
        {
            Address = address;
        }

        internal FullLocation(Location location):base(location.Latitude, location.Longitude)
        {
            Address = string.Empty;
        }

        public string Address { get; private set; }
    }
}
