using System.Collections.Generic;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.Services
{
    /// <summary>
    /// Loads the assets near a position and keeps the last list for reading.
    /// </summary>
    public class AssetService : IAssetService
    {
        private readonly IRestService _restService;

        public AssetService(IRestService restService)
        {
            _restService = restService;

            Assets = new List<Asset>(0);
        }

        public IList<Asset> Assets { get; private set; }

        public async Task<IList<Asset>> GetAssets(double latitude, double longitude)
        {
            var response = await _restService.Get<IList<Asset>>(Constants.AssetsUrl(latitude, longitude), false);

            // A failed request or an empty reply gives an empty list, never null.
            Assets = response.Success && response.Content != null ? response.Content : new List<Asset>(0);
            return Assets;
        }
    }
}
