/*
 * Looks up a LocalAuthority for a given location, asynchronously.
 */
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    public interface ILocalAuthorityService
    {
        Task<LocalAuthority> LookupLocalAuthority(Location location);
    }
}
