/*
 * Records whether one feed of an authority is switched on. The parameterless constructor leaves
 * every property at its default, so Enabled starts false.
 */
using System;

namespace DradaTra.Mobile.Core.DataModels.LocalInformation
{
    public class LocalInfoFeedSetting
    {
        public LocalInfoFeedSetting()
        {
        }

        public LocalInfoFeedSetting(Feed feed, bool enabled)
        {
            // Identity and title come from the feed, but the enabled state comes from the
            // argument, not from feed.Enabled.
            AuthorityId = feed.AuthorityId;
            FeedId = feed.Id;
            FeedTitle = feed.Title;

            if (enabled)
                EnableFeed();
            else
                DisableFeed();
        }

        public int AuthorityId { get; set; }
        public string FeedTitle { get; set; }
        public Guid FeedId { get; set; }
        public bool Enabled { get; set; }

        public void EnableFeed()
        {
            Enabled = true;
        }

        public void DisableFeed()
        {
            Enabled = false;
        }
    }
}
