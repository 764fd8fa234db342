using DradaTra.Mobile.Core.DataModels;

namespace DradaTra.Mobile.Core.DataProviders.Interfaces
{
    /// <summary>
    /// The base response carries only the connection result.
    /// </summary>
    public interface ILcsHttpResponseMessage
    {
        /// <summary>
        /// The result of the http request.
        /// </summary>
        EConnectionResult ConnectionResult { get; }
    }
}
