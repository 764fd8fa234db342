/*
 * Shows a view only when the bound nullable DateTime holds a value: null gives Gone, and any date,
 * DateTime.MinValue included, gives Visible.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class HasValueToVisible : MvxValueConverter<DateTime?, ViewStates>
    {
        protected override ViewStates Convert(DateTime? value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value.HasValue)
            {
                return ViewStates.Gone;
            }

            return ViewStates.Visible;
        }
    }
}
