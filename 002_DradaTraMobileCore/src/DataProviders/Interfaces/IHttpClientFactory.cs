namespace DradaTra.Mobile.Core.DataProviders.Interfaces
{
    /// <summary>
    /// Provides an interface to a HttpClient providing an implementation suited to the platform.
    /// </summary>
    public interface IHttpClientFactory
    {
        /// <summary>
        /// Gives a client suited to the platform it runs on.
        /// </summary>
        IHttpClient CreateHttpClient();
    }
}
