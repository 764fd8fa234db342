/*
 * Turns a report into a one-line caption: its recorded date and time, a spaced hyphen, then its
 * description.
 */
using System;
using System.Globalization;
using DradaTra.Mobile.Core.DataModels.Report;
using MvvmCross.Core.Platform;
using MvvmCross.Platform.Converters;

namespace DradaTra.LoveCleanStreets.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class ApiReportToCommunityCleanUpDescriptionConverter : MvxValueConverter<ApiReport, string>
    {
        protected override string Convert(ApiReport value, Type targetType, object parameter, CultureInfo culture)
        {
            // The "g" format uses the thread's current culture rather than the binding's culture
            // argument, giving short date plus short time.
            return $"{value.DateTimeRecorded.ToString("g")} - {value.Description}";
        }
    }
}
