/*
 * Wraps an IGeocoder and turns its results into FullLocation values. Reverse lookups always return
 * a location, with an empty address when the geocoder does not report Ok. Forward lookups return
 * null on failure.
 */
using System.Threading.Tasks;

using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataProviders;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.EventArguments;
using DradaTra.Mobile.Core.Services.Interfaces;

namespace DradaTra.Mobile.Core.Services
{
    public class GeocoderService : IGeocoderService
    {
        private readonly IGeocoder _geocoder;

        public GeocoderService(IGeocoder geocoder)
        {
            _geocoder = geocoder;
        }

        public async Task<FullLocation> GetAddressAsync(Location location)
        {
            var result = await _geocoder.ReverseGeocodeAsync(location);

            // On a failed connection the coordinates are still read from result.Location, so the
            // geocoder must supply a location even when the result is not Ok; only the address is
            // replaced with an empty string.
            return result.ConnectionResult == EConnectionResult.Ok
                ? new FullLocation(result.Location.Latitude, result.Location.Longitude, result.Location.Address)
                : new FullLocation(result.Location.Latitude, result.Location.Longitude, string.Empty);
        }

        public async Task<FullLocation> LookUpLocationAsync(string address, int laId, double latitude, double longitude)
        {
            var result = await _geocoder.GeocodeAsync(address, laId, latitude, longitude);

            // Returns the geocoder's own FullLocation unchanged on success and null for any other
            // connection result.
            return result.ConnectionResult == EConnectionResult.Ok ? result.Location : null;
        }
    }
}
