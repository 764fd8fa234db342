/*
 * Fetches wrapped addresses either near given coordinates or for a postcode.
 */
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    public interface IAddressService
    {
        Task<AddressesWrapper> GetAddressesAsync(double latitude, double longitude);
        Task<AddressesWrapper> GetAddressesAsync(string postcode);
    }
}
