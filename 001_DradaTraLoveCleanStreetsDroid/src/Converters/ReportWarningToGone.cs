/*
 * Collapses a view when the bound Type is exactly ReportWarning. Any other type shows the view,
 * and null does too, because it never equals typeof(ReportWarning).
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;
using DradaTra.Mobile.Core.DataModels.Validation;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class ReportWarningToGone : MvxValueConverter<Type, ViewStates>
    {
        protected override ViewStates Convert(Type value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != typeof(ReportWarning))
            {
                return ViewStates.Visible;
            }

            return ViewStates.Gone;
        }
    }
}
