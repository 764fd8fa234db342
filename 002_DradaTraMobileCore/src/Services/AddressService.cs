using System;
using System.Linq;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;
using Newtonsoft.Json;

namespace DradaTra.Mobile.Core.Services
{
    /// <summary>
    /// Looks up street addresses either by position or by postcode through the REST service.
    /// </summary>
    public class AddressService : IAddressService
    {
        #region Private Fields

        /// <summary>
        ///     The rest service for the application.
        /// </summary>
        private readonly IRestService _restService;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="AddressService" /> class.
        ///     <para>
        ///         This is the constructor used by MvvmCross.
        ///     </para>
        /// </summary>
        /// <param name="restService">The rest service.</param>
        public AddressService(IRestService restService)
        {
            _restService = restService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Gets the list of matching addresses based on the lat / long given.
        /// </summary>
        /// <param name="latitude">The latitude.</param>
        /// <param name="longitude">The longitude.</param>
        /// <returns>A <see cref="Task" /> with the addresses as the result.</returns>
        public async Task<AddressesWrapper> GetAddressesAsync(double latitude, double longitude)
        {
            var url = Constants.AddressUrl(latitude, longitude);

            var response = await _restService.Get<StreetAddresses>(url, false);

            // A failed request returns an empty list rather than null, so callers can tell it
            // apart from a reply with no address list.
            if (!response.Success)
                return new AddressesWrapper(Enumerable.Empty<string>(), null);

            // A successful reply with no body or no address list passes null on as the addresses.
            return new AddressesWrapper(response.Content?.Addresses, null);
        }

        /// <summary>
        ///     Gets the addresses based on the postcode given.
        /// </summary>
        /// <param name="postcode">The postcode.</param>
        /// <returns>A <see cref="Task" /> with the addresses as the result.</returns>
        public async Task<AddressesWrapper> GetAddressesAsync(string postcode)
        {
            var url = Constants.AddressUrl(postcode);

            var response = await _restService.Get<StreetAddresses>(url, false);

            if (!response.Success)
                return new AddressesWrapper(Enumerable.Empty<string>(), postcode);

            // The postcode is passed along with the result so callers know which search it
            // answers.
            return new AddressesWrapper(response.Content?.Addresses, postcode);
        }

        #endregion
    }
}
