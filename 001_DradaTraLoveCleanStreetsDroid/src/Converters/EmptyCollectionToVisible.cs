/*
 * Shows a view only while its bound collection is empty, the reverse of EmptyCollectionToGone: a
 * Count of zero gives Visible, and any other count gives Gone.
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
    public class EmptyCollectionToVisible : MvxValueConverter<ICollection, ViewStates>
    {
        protected override ViewStates Convert(ICollection value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.Count == 0)
            {
                return ViewStates.Visible;
            }

            return ViewStates.Gone;
        }
    }
}
