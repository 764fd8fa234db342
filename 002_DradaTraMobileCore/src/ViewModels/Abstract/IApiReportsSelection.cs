using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.ViewModels.Abstract
{
    /// <summary>
    /// Implemented by older style view models that need to use navigation convenience methods
    /// and would otherwise be entitled to their own partial classes with this interface included.
    /// </summary>
    public interface IApiReportsSelection
    {
        /// <summary>
        /// Receives the selected report.
        /// </summary>
        void SelectionCallback(ApiReport apiReport);
    }
}
