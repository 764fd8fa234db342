/*
 * Binding converter that shows a view when the bound string is null or empty, and removes it from
 * layout as Gone when the string has text.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Platform.Converters;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    public class StringIsNullOrEmptyToVisible : MvxValueConverter<string, ViewStates>
    {
        #region implemented abstract members of MvxValueConverter

        protected override ViewStates Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value) ? ViewStates.Visible : ViewStates.Gone;
        }

        #endregion
    }
}
