/*
 * Fetches assets near given coordinates and exposes an asset list through a read-only property.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    public interface IAssetService
    {
        IList<Asset> Assets { get; }

        Task<IList<Asset>> GetAssets(double latitude, double longitude);
    }
}
