/*
 * Synchronously checks whether the server or a given host can be reached.
 */
namespace DradaTra.Mobile.Core.Services.Interfaces
{
    public interface IReachabilityService
    {
        bool CheckServerReachability();
        bool CheckHostReachability(string url);
    }
}
