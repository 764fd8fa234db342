/*
 * Shows a DateTime in the current culture's short date and short time "g" pattern; the binding's
 * culture argument is not used.
 */
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class DateFormattedConverter : MvxValueConverter<DateTime, string>
    {
        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString("g");
        }
    }
}
