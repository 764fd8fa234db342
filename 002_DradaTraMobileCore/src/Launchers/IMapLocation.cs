/*
 * Shows a place on a map; note longitude comes before latitude.
 */
namespace DradaTra.Mobile.Core.Launchers
{
    public interface IMapLocation
    {
        void ShowLocation(double longitude, double latitude, string formattedAddress);
    }
}
