/*
 * Lists every member name of the bound enum's type, ordered by underlying value; the bound value
 * only supplies the type, so any member of an enum yields the same list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class EnumToList : MvxValueConverter<Enum, List<string>>
    {
        protected override List<string> Convert(Enum value, Type targetType, object parameter, CultureInfo culture)
        {
            return Enum.GetNames(value.GetType()).ToList();
        }
    }
}
