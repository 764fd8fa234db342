/*
 * Model of one local-information feed and its items; a new feed starts enabled with an empty item
 * list.
 */
using System;
using System.Collections.Generic;

namespace DradaTra.Mobile.Core.DataModels.LocalInformation
{
    public class Feed
    {
        public Feed()
        {
            Enabled = true;
            Items = new List<FeedItem>(0);
        }

        public bool Enabled { get; set; }
        public Guid Id { get; set; }
        public string Href { get; set; }
        public int AuthorityId { get; set; }

        public IList<FeedItem> Items { get; set; }
        public string Title { get; set; }

        public EFeedType Type { get; set; }

        /// <summary>
        /// Shared placeholder holding one empty item, returned by FeedCategories.Promotion when no
        /// promotion exists; every caller gets this same mutable instance.
        /// </summary>
        public static readonly Feed Empty = new Feed() { Items = new List<FeedItem> { FeedItem.Empty } };
    }
}
