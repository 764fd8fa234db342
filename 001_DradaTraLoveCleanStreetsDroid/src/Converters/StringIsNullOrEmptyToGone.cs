/*
 * Uses the same mapping as StringContentToVisible: a null or empty string gives Gone, and any
 * string with at least one character, even a space, gives Visible.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class StringIsNullOrEmptyToGone : MvxValueConverter<string, ViewStates>
    {
        protected override ViewStates Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return ViewStates.Visible;
            }
            return ViewStates.Gone;
        }
    }
}
