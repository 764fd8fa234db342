using System;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.Adverts;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Service to manage the display of Ads manged by AdButler.  The primary task will
    /// be to retrieve Zone and Campaign IDs and store the images (byte arrays) in sqlite database
    /// and use them in a timely way.  Service is responsible for calling Ad Butler API.
    /// </summary>
    public interface IAdvertService
    {
        /// <summary>
        /// Adverts are chosen either by process or by view model type.
        /// </summary>
        Advert GetAdvert(AdvertProcess advertProcess);
        Advert GetAdvert(Type viewModelType);
        /// <summary>
        /// Clicks and displays are reported asynchronously.
        /// </summary>
        Task AdvertClickedAsync(Advert advert);
        Task AdvertShownAsync(Advert advert);
        /// <summary>
        /// Loads adverts before GetAdvert can use them.
        /// </summary>
        Task LoadAdvertsAsync();
    }
}
