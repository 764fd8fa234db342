/*
 * Picks the drawable resource id for a report status marker, or null for no marker. Null, NEW and
 * REJECTED give null. ACTION_FIRST gives LcsRed, ACTION_COMPLETE gives LcsGreen, and all other
 * values give LcsOrange.
 */
using System;
using System.Globalization;
using DradaTra.Mobile.Core.Enums;
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class StatusToIndicator : MvxValueConverter<int?, int?>
    {
        protected override int? Convert(int? value, Type targetType, object parameter, CultureInfo culture)
        {
            // The status arrives as int?, so the enum cases are cast to int; a number outside the
            // enum falls through to the default case.
            switch(value)
            {
                case null:
                case (int) EStatus.NEW:
                case (int) EStatus.REJECTED:
                    return null;
                case (int) EStatus.ACTION_FIRST:
                    return Resource.Drawable.LcsRed;
                case (int) EStatus.ACTION_COMPLETE:
                    return Resource.Drawable.LcsGreen;
                default:
                    return Resource.Drawable.LcsOrange;
            }
        }
    }
}
