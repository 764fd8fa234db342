/*
 * Turns coordinates into an address, and an address into coordinates, by sending GET requests
 * through the injected ILcsHttpClient to URLs built by Constants and reading the root text of the
 * XML reply. Both methods follow the same path. A non-Ok connection result is passed on unchanged,
 * a non-success HTTP status or an unparsable reply becomes InvalidReply, and otherwise the parsed
 * location comes back with Ok. Every failure still carries a FullLocation: the input coordinates
 * for reverse geocoding, or the address at 0, 0 for forward geocoding.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Xml.Linq;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.EventArguments;
using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class Geocoder : IGeocoder
    {
        private readonly ILcsHttpClient _lcsHttpClient;

        public Geocoder(ILcsHttpClient lcsHttpClient)
        {
            _lcsHttpClient = lcsHttpClient;
        }

        public async Task<GeocodeResult> ReverseGeocodeAsync(Location location)
        {
            var url = Constants.ReverseGeocodeUrl(location.Latitude, location.Longitude);
            ILcsHttpResponseMessage response = await _lcsHttpClient.Send(new GetHttpRequestOptions(url));

            // The cast below relies on an Ok connection result meaning the response is the success
            // wrapper; the error responses report other values.
            if (response.ConnectionResult != EConnectionResult.Ok)
            {
                return new GeocodeResult(response.ConnectionResult, new FullLocation(location));
            }

            var success = (ILcsHttpRequestSuccess) response;
            if (success.IsSuccessStatusCode)
            {
                string reply = await success.ReadContentAsAStringAsyc();

                try
                {
                    XDocument xdoc = XDocument.Parse(reply);
                    // Value joins all the text inside the root element, and that text becomes the
                    // address stored with the original coordinates.
                    var fullLocation = new FullLocation(location.Latitude, location.Longitude,
                        xdoc.Root != null ? xdoc.Root.Value : string.Empty);

                    return new GeocodeResult(EConnectionResult.Ok, fullLocation);
                }
                catch
                {
                    return new GeocodeResult(EConnectionResult.InvalidReply, new FullLocation(location));
                }
            }
            else
            {
                return new GeocodeResult(EConnectionResult.InvalidReply, new FullLocation(location));
            }
        }

        public async Task<GeocodeResult> GeocodeAsync(string address, int laid, double latitude, double longitude)
        {
            // latitude and longitude only go into the request URL; the returned location takes its
            // coordinates from the reply.
            var url = Constants.GeocodeUrl(address, laid, latitude, longitude);
            ILcsHttpResponseMessage response = await _lcsHttpClient.Send(new GetHttpRequestOptions(url));

            if (response.ConnectionResult != EConnectionResult.Ok)
            {
                return new GeocodeResult(response.ConnectionResult, new FullLocation(0, 0, address));
            }

            var success = (ILcsHttpRequestSuccess) response;
            if (success.IsSuccessStatusCode)
            {
                string reply = await success.ReadContentAsAStringAsyc();
                try
                {
                    XDocument doc = XDocument.Parse(reply);
                    // The root text is read as "lat,lon", parsed with the invariant culture so the
                    // decimal point works on any device locale; e.g. "51.5,-0.12" gives latitude
                    // 51.5 and longitude -0.12. A missing root, fewer than two parts or a bad
                    // number throws and is reported as InvalidReply.
                    string[] coordinates = doc.Root.Value.Split(',');
                    var fullLocation = new FullLocation(
                        double.Parse(coordinates[0], CultureInfo.InvariantCulture),
                        double.Parse(coordinates[1], CultureInfo.InvariantCulture),
                        address);

                    return new GeocodeResult(EConnectionResult.Ok, fullLocation);

                }
                catch
                {
                    return new GeocodeResult(EConnectionResult.InvalidReply,
                        new FullLocation(0, 0, address));
                }
            }
            else
            {
                return new GeocodeResult(EConnectionResult.InvalidReply, new FullLocation(0, 0, address));
            }
        }
    }
}
