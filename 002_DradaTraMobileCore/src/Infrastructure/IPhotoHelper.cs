/*
 * Asynchronously checks photo permissions, answering with a bool.
 */
using System.Threading.Tasks;

namespace DradaTra.Mobile.Core.Infrastructure
{
    public interface IPhotoHelper
    {
        Task<bool> CheckPhotoPermissions();
    }
}
