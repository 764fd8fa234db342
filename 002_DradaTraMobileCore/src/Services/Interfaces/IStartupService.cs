using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Loads saved state and refreshes the app's data when the app starts.
    /// </summary>
    public interface IStartupService : IAsyncInitialize
    {
    }
}
