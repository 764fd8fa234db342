using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.Services
{
    /// <summary>
    /// Loads the authority's branding and keeps its more-info link and switch-off flag in the
    /// profile, so an offline start can fall back to them.
    /// </summary>
    public class BrandingService : IBrandingService
    {
        #region Private Fields

        private readonly IConfiguration _configuration;

        /// <summary>
        ///     The profile data model.
        /// </summary>
        private readonly IProfile _profile;

        /// <summary>
        ///     The rest service for the application.
        /// </summary>
        private readonly IRestService _restService;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="BrandingService" /> class.
        ///     <para>
        ///         This is the constructor used by MvvmCross.
        ///     </para>
        /// </summary>
        /// <param name="configuration">The configuration data model.</param>
        /// <param name="profile">The profile data model.</param>
        /// <param name="restService">The rest service.</param>
        public BrandingService(
            IConfiguration configuration,
            IProfile profile,
            IRestService restService)
        {
            _configuration = configuration;
            _profile = profile;
            _restService = restService;

            EndOfLifeMessageSeen = false;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets design of the application specific to the user's location.
        /// </summary>
        /// <value>
        ///     The branding owned by the <see cref="AuthorityBranding" />.
        /// </value>
        public AuthorityBranding AuthorityBranding { get; private set; }

        public bool EndOfLifeMessageSeen { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Loads the authority branding.
        /// </summary>
        /// <returns>
        ///     A <see cref="Task" /> containing whether this was successful or not.
        /// </returns>
        public async Task<bool> LoadAuthorityBrandingAsync()
        {
            var brandingUrl = Constants.BrandingUrl(_configuration.AuthorityId);

            var response = await _restService.Get<AuthorityBranding>(brandingUrl, false);

            if (response.Success)
            {
                // A reply is accepted only when it has a more-info link; a successful reply
                // without one returns false and changes nothing.
                if (!string.IsNullOrEmpty(response.Content?.AppSettings?.MoreInfoLink))
                {
                    // These values are copied into the profile so a later start without a
                    // connection can rebuild the branding from them.
                    _profile.SwitchOffVersionThree = response.Content.SwitchOffVThree;
                    _profile.MoreInfoUrl = response.Content.AppSettings.MoreInfoLink;
                    AuthorityBranding = response.Content;
                    return true;
                }
            }
            else if (!string.IsNullOrEmpty(_profile.MoreInfoUrl))
            {
                // This fallback rebuilds only the link and the switch-off flag; no other branding
                // data is available.
                AuthorityBranding = new AuthorityBranding
                {
                    AppSettings = new AppSettings { MoreInfoLink = _profile.MoreInfoUrl },
                    SwitchOffVThree = _profile.SwitchOffVersionThree
                };
                return true;
            }
            return false;
        }

        #endregion
    }
}
