/*
 * Appends a query string asking for width 280 and height 250 to the bound image address; a null
 * address yields only the query text.
 */
using System;
using System.Globalization;
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class ImageSizeConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return value + "?w=280&h=250";
        }
    }
}
