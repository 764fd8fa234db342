using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.Adverts;
using DradaTra.Mobile.Core.DataProviders;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.Services
{
    /// <summary>
    /// Holds the adverts loaded from the server and the screens they are shown on, and reports
    /// each view and click back to the server.
    /// </summary>
    public class AdvertService : IAdvertService
    {
        private readonly IRestService _restService;
        private AdvertsWrapper _adverts = new AdvertsWrapper();

        public AdvertService(IRestService restService)
        {
            _restService = restService;
        }

        public async Task LoadAdvertsAsync()
        {
            var response = await _restService.Get<AdvertsWrapper>(Constants.AdvertsUrl(), false).ConfigureAwait(false);
            // A failed load keeps the adverts already held.
            if (response.Success && response.Content != null)
            {
                _adverts = response.Content;
            }
        }

        public Advert GetAdvert(AdvertProcess advertProcess)
        {
            return GetAdvertForScreen(advertProcess.ToString());
        }

        public Advert GetAdvert(Type viewModelType)
        {
            return GetAdvertForScreen(viewModelType.Name);
        }

        /// <summary>
        /// The highest priority advert, when the screen is one that shows adverts; else null.
        /// </summary>
        private Advert GetAdvertForScreen(string screen)
        {
            if (_adverts.AppAdvertScreens == null || !_adverts.AppAdvertScreens.Contains(screen))
                return null;

            return _adverts.MobileAppAdverts?.OrderByDescending(advert => (int)advert.Priority).FirstOrDefault();
        }

        public Task AdvertClickedAsync(Advert advert)
        {
            return _restService.Post<string>(new PostNullHttpRequestOptions(Constants.AdvertClickedUrl(advert.Id)));
        }

        public Task AdvertShownAsync(Advert advert)
        {
            return _restService.Post<string>(new PostNullHttpRequestOptions(Constants.AdvertShownUrl(advert.Id)));
        }
    }
}
