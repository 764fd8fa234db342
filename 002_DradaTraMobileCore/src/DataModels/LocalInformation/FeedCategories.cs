/*
 * Holds a snapshot of feed categories and answers queries about which feeds are loaded, enabled or
 * promotional. Enumeration yields only categories that have at least one enabled feed. Enable and
 * Disable flip a feed's flag in place on the Feed objects themselves, so later enumeration and
 * queries reflect the change. CreatedAt records when the snapshot was built, and DateTime.MinValue
 * marks the empty default instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DradaTra.Mobile.Core.DataModels.LocalInformation
{
    public class FeedCategories : IFeedCategories
    {
        private IList<FeedCategory> _feedCategories;

        /// <summary>
        /// Creates an empty snapshot with no categories, a null AuthorityId and a MinValue
        /// timestamp.
        /// </summary>
        public FeedCategories()
        {
            _feedCategories = new List<FeedCategory>(0);
            AuthorityId = null;
            CreatedAt = DateTime.MinValue;
        }

        public FeedCategories(IList<FeedCategory> feedCategories)
        {
            // The list is stored by reference, so later changes made through the caller's list
            // show up here.
            _feedCategories = feedCategories;
            CreatedAt = DateTime.Now;
            var firstOrDefault = feedCategories.FirstOrDefault();
            // AuthorityId comes from the first category only; an empty list leaves it null.
            AuthorityId = firstOrDefault == null ? null : (int?) firstOrDefault.AuthorityId;
        }

        public DateTime CreatedAt { get; private set; }

        public int? AuthorityId { get; private set; }

        public Feed Promotion
        {
            // Returns the first enabled feed of the first promotional category that has one.
            get { return AnyPromotion() ? _feedCategories.First(feedCategory => feedCategory.Promotional && feedCategory.Feeds.Any(feed => feed.Enabled)).Feeds.First(feed => feed.Enabled) : Feed.Empty; }
        }

        public IEnumerator<FeedCategory> GetEnumerator()
        {
            // Categories with no enabled feed are skipped, so a fully disabled category disappears
            // from iteration.
            return _feedCategories.Where(feedCategory => feedCategory.Enabled).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool AnyLoaded()
        {
            // Unlike AnyVisible, this also counts disabled feeds; any category with at least one
            // feed is enough.
            return _feedCategories.Any(feedCategory => feedCategory.Feeds.Any());
        }

        public bool AnyVisible()
        {
            return _feedCategories.Any(feedCategory => feedCategory.Feeds.Any(feed => feed.Enabled));
        }

        public bool AnyPromotion()
        {
            return _feedCategories.Any(feedCategory => feedCategory.Promotional && feedCategory.Feeds.Any(feed => feed.Enabled));
        }

        public void Enable(Guid feedId)
        {
            foreach (var feedCategory in _feedCategories)
            {
                // Only the first category that contains the id is changed before returning; an
                // unknown id changes nothing.
                var feedStatus = feedCategory.Feeds.FirstOrDefault(f => f.Id == feedId);

                if (feedStatus == null)
                    continue;

                feedStatus.Enabled = true;

                return;
            }
        }

        public void Disable(Guid feedId)
        {
            foreach (var feedCategory in _feedCategories)
            {
                // The same first-match rule as Enable applies, and an unknown id is ignored.
                var feedStatus = feedCategory.Feeds.FirstOrDefault(f => f.Id == feedId);

                if (feedStatus == null)
                    continue;

                feedStatus.Enabled = false;

                return;
            }

        }
    }
}
