/*
 * Shows a view only when the bound string is null or empty. Any character, whitespace included,
 * counts as content and collapses the view to Gone.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class StringContentToNotVisible : MvxValueConverter<string, ViewStates>
    {
        protected override ViewStates Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return ViewStates.Gone;
            }

            return ViewStates.Visible;
        }
    }
}
