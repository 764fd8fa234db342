/*
 * Declares an asynchronous check taking an email and device UUID that yields a bool.
 */
using System.Threading.Tasks;

namespace DradaTra.LoveCleanStreets.Droid.Implementation.Storage
{
    public interface IConfirmDeviceService
    {
        Task<bool> ConfirmDevice(string email, string deviceUuid);
    }
}
