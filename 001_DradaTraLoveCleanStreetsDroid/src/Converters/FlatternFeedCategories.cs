/*
 * Flattens category wrappers into one display list in which each category is followed directly by
 * its own feed wrappers, keeping the input order at both levels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DradaTra.Mobile.Core.DataModels.LocalInformation;
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class FlatternFeedCategories : MvxValueConverter<IList<FeedCategoryWrapper>, IEnumerable<IFeedSelection>>
    {
        protected override IEnumerable<IFeedSelection> Convert(IList<FeedCategoryWrapper> value, Type targetType, object parameter, CultureInfo culture)
        {
            var r = new List<IFeedSelection>();

            // Example: categories A with feeds a1 and a2, then B with no feeds, give the list A,
            // a1, a2, B.
            foreach (var feedCategoryWrapper in value)
            {
                r.Add(feedCategoryWrapper);

                foreach (var feedWrapper in feedCategoryWrapper.FeedWrappers)
                {
                    r.Add(feedWrapper);
                }
            }

            return r;
        }
    }
}
