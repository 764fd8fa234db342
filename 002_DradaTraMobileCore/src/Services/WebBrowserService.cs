/*
 * Opens web pages in an in-app view and checks whether URLs respond. ShowWebPage asks the
 * reachability service about the URL. It then either navigates to WebPageViewModel with the title
 * and URL, or publishes a MessageBoxMessage for the UI to show. CheckUrlReachability makes the
 * same check and then sends the request built from GetHttpRequestOptions. It returns true only for
 * an Ok connection result with a success status code.
 */
using DradaTra.Mobile.Core.DataProviders;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Threading.Tasks;

namespace DradaTra.Mobile.Core.Services
{
    /// <summary>
    /// Deriving from MvxNavigatingObject gives this service ShowViewModel, so it can navigate
    /// without being a view model.
    /// </summary>
    public class WebBrowserService : MvxNavigatingObject, IWebBrowserService
    {
        #region Private Fields

        /// <summary>
        /// The reachability service used to determine if a host can be contacted.
        /// </summary>
        private readonly IReachabilityService _reachabilityService;

        private readonly IMvxMessenger _messenger;

        private readonly ILcsHttpClient _httpClient;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WebBrowserService" /> class.
        /// <para>This is the constructor used by MvvmCross.</para>
        /// </summary>
        /// <param name="reachabilityService">The reachability service.</param>
        /// <param name="messenger">The messenger service.</param>
        /// <param name="httpClient"> The HttpClient </param>
        public WebBrowserService(IReachabilityService reachabilityService, IMvxMessenger messenger, ILcsHttpClient httpClient)
        {
            _reachabilityService = reachabilityService;
            _messenger = messenger;
            _httpClient = httpClient;
        }

        #endregion

        #region Public Methods

        public void ShowWebPage(string title, string url)
        {
            if (_reachabilityService.CheckHostReachability(url))
            {
                // The anonymous object's title and url properties become the navigation parameters
                // for WebPageViewModel.
                ShowViewModel<WebPageViewModel>(new { title, url });
            }
            else
            {
                const string message = "The external link is unreachable, please check your internet connection and try again.";
                _messenger.Publish(new MessageBoxMessage(this, message));
            }
        }

        public async Task<bool> CheckUrlReachability(string url)
        {
            if (!_reachabilityService.CheckHostReachability(url))
            {
                // An unreachable host returns false without sending any HTTP request.
                return false;
            }

            var result = await _httpClient.Send(new GetHttpRequestOptions(url, true));
            // Because && short-circuits, the cast to LcsHttpResponseSuccess runs only when the
            // connection result is Ok. Any other result returns false.
            return result.ConnectionResult == DataModels.EConnectionResult.Ok
                &&((LcsHttpResponseSuccess)result).IsSuccessStatusCode;
        }
        #endregion
    }
}
