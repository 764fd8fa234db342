/*
 * Reports whether a previous database is present and loads state.
 */
namespace DradaTra.Mobile.Core.Services.Interfaces
{
    public interface IPreviousDatabaseService
    {
        bool IsPresent();
        void LoadState();
    }
}
