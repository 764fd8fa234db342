/*
 * Model for a titled group of feeds belonging to one authority; the group counts as enabled while
 * any of its feeds is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradaTra.Mobile.Core.ViewModels.Abstract;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.DataModels.LocalInformation
{
    public class FeedCategory
    {
        public FeedCategory()
        {
            Feeds = new List<Feed>(0);
        }

        public Guid Id { get; set; }
        public string Href { get; set; }
        public int AuthorityId { get; set; }
        public string Title { get; set; }
        public bool Promotional { get; set; }

        public IList<Feed> Feeds { get; set; }

        public bool Enabled
        {
            get { return Feeds.Any(feed => feed.Enabled); }
        }

        public void Sort()
        {
            // Replaces Feeds with a new title-ordered list, so anyone holding the old list keeps
            // the old order.
            Feeds = Feeds.OrderBy(feed => feed.Title).ToList();
        }
    }
}
