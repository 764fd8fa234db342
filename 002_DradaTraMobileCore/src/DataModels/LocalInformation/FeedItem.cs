/*
 * One entry of a feed; the dates and coordinates are nullable and stay null when absent.
 */
using System;

namespace DradaTra.Mobile.Core.DataModels.LocalInformation
{
    public class FeedItem
    {
        public string Href { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public EFeedItemType Type { get; set; }

        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }

        public double? Latitude { get; set; }
        public double? Longitude { get; set; }

        /// <summary>
        /// Shared blank item used as the sole entry of Feed.Empty.
        /// </summary>
        public static readonly FeedItem Empty = new FeedItem();
    }
}
