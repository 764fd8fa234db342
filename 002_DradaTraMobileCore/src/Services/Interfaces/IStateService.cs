using DradaTra.Mobile.Core.DataModels.Storage;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// A service that provides convenient access to the database backing the application.
    /// </summary>
    public interface IStateService
    {
        /// <summary>
        /// Get a reference to the backing database.
        /// </summary>
        Database Database { get; }

        /// <summary>
        /// Save application data to the backing database.
        /// </summary>
        void SaveState();

        /// <summary>
        /// Load application data from the backing database.
        /// </summary>
        void LoadState();
    }
}
