/*
 * Builds community clean-up objects from the configuration, REST service, profile and location
 * service it was given. The list object is returned as soon as it is built. The single clean-up
 * and the update are returned only after their async Initialize succeeds, and are null otherwise,
 * so callers must check for null.
 */
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.CommunityCleanUps;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.Services.Interfaces;

namespace DradaTra.Mobile.Core.DataModels.CommunityCleanUps
{
    public class CommunityCleanUpsFactory : ICommunityCleanUpsFactory
    {
        public CommunityCleanUpsFactory(IConfiguration configuration, IRestService restService, IProfile profile, ILocationService locationService)
        {
            _configuration = configuration;
            _restService = restService;
            _profile = profile;
            _locationService = locationService;
        }

        public ICommunityCleanUps CreateCommunityCleanUps()
        {
            return new CommunityCleanUps(_configuration, _restService);
        }

        public async Task<CommunityCleanUp> CreateCommunityCleanUp(Category category)
        {
            // When Initialize returns false, this instance is discarded and null is returned.
            var ccu = new CommunityCleanUp(_configuration,_restService, category);

            return await ccu.Initialize() ? ccu : null;
        }

        public async Task<Update> CreateCommunityCleanUpUpdate(int communityCleanUpId)
        {
            // Null when the update cannot obtain a location, because its Initialize returns false
            // in that case.
            var update = new Update(_profile, _locationService, _restService, communityCleanUpId);

            return await update.Initialize() ? update : null;
        }

        private readonly IConfiguration _configuration;
        private readonly IRestService _restService;
        private readonly IProfile _profile;
        private readonly ILocationService _locationService;
    }
}
