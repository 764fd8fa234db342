/*
 * Shows a view only when the bound Type is exactly FeedCategory. The comparison is by type
 * identity, so a subclass, null or any other type gives Gone.
 */
using System;
using System.Globalization;
using Android.Views;
using DradaTra.Mobile.Core.DataModels.LocalInformation;
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class FeedCategoryToVisible :MvxValueConverter<Type, ViewStates>
    {
        protected override ViewStates Convert(Type value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != typeof(FeedCategory))
            {
                return ViewStates.Gone;
            }
            return ViewStates.Visible;
        }
    }
}
