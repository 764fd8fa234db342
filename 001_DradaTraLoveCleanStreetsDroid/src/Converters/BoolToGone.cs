/*
 * Inverse visibility mapping for bindings: false shows the view and true sets Gone, which frees
 * the view's layout space instead of only hiding it.
 */
using Android.Views;
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class BoolToGone : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value)
            {
                return ViewStates.Visible;
            }

            return ViewStates.Gone;
        }
    }
}
