/*
 * Two-way binding between an EMapMode value and text: Convert emits the enum member name, and
 * ConvertBack parses that text back into the value.
 */
using System;
using System.Globalization;
using DradaTra.Mobile.Core.DataModels;
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class EMapModeToString : MvxValueConverter<EMapMode, string>
    {
        protected override string Convert(EMapMode value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }

        protected override EMapMode ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException on text it cannot
            // match, so the view must send exact member names.
            return (EMapMode)Enum.Parse(typeof(EMapMode), value);
        }
    }
}
