namespace DradaTra.Mobile.Core.DataProviders.Interfaces
{
    /// <summary>
    /// The rest service for V1 API requests, which carry the app key in the query string.
    /// </summary>
    public interface IVerionOneApiRestService : IRestService
    {
    }
}
