/*
 * Looks up an address result for a location, and a result for address text given an authority id
 * and nearby coordinates.
 */
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.EventArguments;

namespace DradaTra.Mobile.Core.DataProviders.Interfaces
{
    public interface IGeocoder
    {
        Task<GeocodeResult> ReverseGeocodeAsync(Location location);

        Task<GeocodeResult> GeocodeAsync(string address, int laid, double latitude, double longitude);
    }
}
