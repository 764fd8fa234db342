/*
 * Opens a titled web page, and asynchronously checks whether a URL is reachable.
 */
using System.Threading.Tasks;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    public interface IWebBrowserService
    {
        void ShowWebPage(string title, string url);
        Task<bool> CheckUrlReachability(string url);
    }
}
