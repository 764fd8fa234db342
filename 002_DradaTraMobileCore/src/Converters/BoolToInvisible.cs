/*
 * Maps a boolean to an integer for binding: true gives 0 and false gives 4; converting back is not
 * supported and throws.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace DradaTra.Mobile.Core.Converters
{
    public class BoolToInvisible :  MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? 0 : 4;
        }

        protected override bool ConvertBack(int value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
