/*
 * Works out which local authority covers a location. A fixed authority name in configuration wins
 * outright. Otherwise the service queries the backend and parses the first LocalAuthority element
 * from its XML reply. When the request fails, returns an error status or yields XML that cannot be
 * parsed, it falls back to WithinDefaultAppsRadius, which returns the configured default authority
 * only when the location lies within that authority's radius of the configured centre point.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataProviders;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.Services
{
    public class LocalAuthorityService : ILocalAuthorityService
    {
        private readonly ILcsHttpClient _lcsHttpClient;
		private readonly IConfiguration _configuration;

		public LocalAuthorityService(ILcsHttpClient lcsHttpClient, IConfiguration configuration)
        {
            _lcsHttpClient = lcsHttpClient;
			_configuration = configuration;
		}

        public async Task<LocalAuthority> LookupLocalAuthority(Location location)
        {
            // A configured fixed name skips the network entirely and pairs that name with the
            // configured AuthorityId.
            if (!string.IsNullOrEmpty (_configuration.FixedCategoriesAuthorityName))
            {
                return new LocalAuthority (_configuration.AuthorityId, _configuration.FixedCategoriesAuthorityName);
            }

            var endPoint = Constants.BuildLocalAuthorityUrl_Retrieve(_configuration.AppKey, location.Latitude, location.Longitude);
            var result = await _lcsHttpClient.Send(new GetHttpRequestOptions (endPoint));
            
			if(result.ConnectionResult != EConnectionResult.Ok)
			    return WithinDefaultAppsRadius (location);

			// After an Ok connection result the response is assumed to implement
			// ILcsHttpRequestSuccess; any other type leaves success null and the next line throws.
			var success = result as ILcsHttpRequestSuccess;

            if (success.IsSuccessStatusCode)
            {
                var content = await success.ReadContentAsAStringAsyc();
                try
                {
                    // A missing element or a non-integer id throws and is caught below. A
                    // well-formed reply with no LocalAuthority elements makes FirstOrDefault
                    // return null, and that null is returned without trying the default-radius
                    // fallback.
                    return XDocument.Parse(content).Root.Elements(Constants.LCSNameSpace + "LocalAuthority").Select(c => new LocalAuthority(int.Parse(c.Element(Constants.LCSNameSpace + "LocalAuthorityId").Value),
                        c.Element(Constants.LCSNameSpace + "Name").Value.Trim())).FirstOrDefault();
                }
                catch
                {
                    return WithinDefaultAppsRadius(location);
                }                
            }
            else
            {
                return WithinDefaultAppsRadius(location);
            }
        }

		private LocalAuthority WithinDefaultAppsRadius(Location location)
		{
			// Any of the three guards gives null: no default authority name, a radius of zero or
			// less, or no location to measure from.
			if (string.IsNullOrEmpty (_configuration.DefaultAuthorityName)) 
				return null;			

			if(_configuration.DefaultAuthorityRadiusKm <= 0) 
				return null;			

			if (location == null) 
				return null;
			
            var distanceFromDefault = GeoHelper.CalcDistance((double)_configuration.Latitude, (double)_configuration.Longitude, location.Latitude, location.Longitude, GeoHelper.GeoCodeCalcMeasurement.Kilometers);
			// The comparison is strict. With a 10 km radius, a point 9.5 km away gets the default
			// authority, while a point exactly 10 km away gets null.
			return distanceFromDefault < _configuration.DefaultAuthorityRadiusKm
			    ? new LocalAuthority(_configuration.AuthorityId, _configuration.DefaultAuthorityName)
			        : null;
		}
    }
}
