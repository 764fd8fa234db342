/*
 * Presents a FeedCategory in the local-information selection list. It wraps only the feeds that
 * are enabled at construction as FeedWrapper items, and all of them share the given view model.
 */
using System;
using System.Collections.Generic;
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.DataModels.LocalInformation
{
    public class FeedCategoryWrapper : IFeedSelection
    {
        public FeedCategoryWrapper(FeedCategory feedCategory, LocalInfoViewModel localInfoViewModel)
        {
            FeedCategory = feedCategory;
            // Capacity is the full feed count, but disabled feeds are skipped; the list is built
            // only here, so later Enable calls add no wrappers.
            FeedWrappers = new List<FeedWrapper>(feedCategory.Feeds.Count);
            foreach (var feed in feedCategory.Feeds)
                if (feed.Enabled)
                    FeedWrappers.Add(new FeedWrapper(feed, localInfoViewModel));
        }

        public FeedCategory FeedCategory { get; private set; }
        public IList<FeedWrapper> FeedWrappers { get; private set; }

        public string Title
        {
            get { return FeedCategory.Title; }
        }
        public Type Type
        {
            get { return FeedCategory.GetType();}
        }
        public IMvxCommand ShowFeedCommand
        {
            get
            {
                // Each read builds a new command whose action does nothing.
                return new MvxCommand(() =>
                {
                });
            }
        }
    }
}
