/*
 * Collapses a view when the bound Type is exactly ReportError. Every other type shows the view,
 * and so does null, because null never equals typeof(ReportError).
 */
using System;
using System.Globalization;
using Android.Views;
using DradaTra.Mobile.Core.DataModels.Validation;
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class ReportErrorToGone : MvxValueConverter<Type, ViewStates>
    {
        protected override ViewStates Convert(Type value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != typeof(ReportError))
            {
                return ViewStates.Visible;
            }

            return ViewStates.Gone;
        }
    }
}
