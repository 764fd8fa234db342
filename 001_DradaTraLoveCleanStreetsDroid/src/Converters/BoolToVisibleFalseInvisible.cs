/*
 * Binding converter from a bool to visibility: true shows the view, and false makes it invisible,
 * which keeps its layout space, unlike Gone.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Platform.Converters;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    public class BoolToVisibleFalseInvisible : MvxValueConverter<bool, ViewStates>
    {
        #region implemented abstract members of MvxValueConverter

        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? ViewStates.Visible : ViewStates.Invisible;
        }

        #endregion
    }
}
