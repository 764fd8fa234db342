/*
 * Shows a view when the bound string has at least one character, whitespace included, and
 * collapses it to Gone when the string is null or empty.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class StringContentToVisible : MvxValueConverter<string, ViewStates>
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
