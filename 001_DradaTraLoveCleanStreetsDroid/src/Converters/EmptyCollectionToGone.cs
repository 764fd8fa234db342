/*
 * Hides a view when its bound collection is empty: a Count of zero gives Gone, and any other count
 * gives Visible.
 */
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;
using System;
using System.Collections;
using System.Globalization;
using Android.Views;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class EmptyCollectionToGone : MvxValueConverter<ICollection, ViewStates>
    {
        protected override ViewStates Convert(ICollection value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.Count == 0)
            {
                return ViewStates.Gone;
            }

            return ViewStates.Visible;
        }
    }
}
