/*
 * Mirror of BoolToInvisible: true gives 4 and false gives 0, so the output flips with the boolean;
 * converting back throws.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace DradaTra.Mobile.Core.Converters
{
    public class BoolToInvisibleInvert :  MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? 4 : 0;
        }

        protected override bool ConvertBack(int value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
