/*
 * Maps a bound flag to a view state, the opposite of BoolToGone: true shows the view, and false
 * sets Gone so it takes no layout space.
 */
using Android.Views;
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class BoolToVisible : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value)
            {
                return ViewStates.Gone;
            }

            return ViewStates.Visible;
        }
    }
}
