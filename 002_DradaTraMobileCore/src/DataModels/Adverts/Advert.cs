/*
 * Data contracts for adverts: each advert has image and target endpoints, a display duration and a
 * priority, and a wrapper pairs the advert list with the screen names they apply to.
 */
using System.Collections.Generic;

namespace DradaTra.Mobile.Core.DataModels.Adverts
{
    public class Advert
    {
        public int Id { get; set; }
        public string ImageEndpoint { get; set; }
        public string AdvertEndpoint { get; set; }
        /// <summary>
        /// A byte, so display durations range from 0 to 255 seconds.
        /// </summary>
        public byte AdvertDisplayDurationSeconds { get; set; }
        public AdvertPriority Priority { get; set; }

    }

    public class AdvertsWrapper
    {
        public List<Advert> MobileAppAdverts { get; set; }
        public List<string> AppAdvertScreens { get; set; }
    }
}
