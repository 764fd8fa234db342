/*
 * MvvmCross converter that inverts a boolean, so a control is enabled when the bound value is
 * false; binding back throws.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace DradaTra.Mobile.Core.Converters
{
    public class BoolToEnableInvert : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }

        protected override bool ConvertBack(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
