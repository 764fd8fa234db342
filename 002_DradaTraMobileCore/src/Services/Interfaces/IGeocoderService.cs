/*
 * Resolves a FullLocation either from a Location or from address text, an authority id and
 * coordinates.
 */
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    public interface IGeocoderService
    {
        Task<FullLocation> GetAddressAsync(Location location);
        Task<FullLocation> LookUpLocationAsync(string address, int laId, double latitude, double longitude);
    }
}
