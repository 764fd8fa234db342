/*
 * Asynchronously checks location services, shows a location dialog and reloads data, each
 * answering with a bool.
 */
using System.Threading.Tasks;

namespace DradaTra.Mobile.Core.Infrastructure
{
    public interface ILocationHelper
    {
        Task<bool> LocationServicesEnabled();
        Task<bool> ShowLocationDialog();
        Task<bool> ReloadData();
    }
}
