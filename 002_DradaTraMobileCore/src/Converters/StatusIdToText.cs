/*
 * Converts a bound ApiReport into a localized status label. A completed report takes priority;
 * otherwise the nullable StatusId selects the text, and a null or unmatched id falls back to the
 * unknown status.
 */
using System;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Enums;
using DradaTra.Mobile.Core.Resources;
using MvvmCross.Platform.Converters;

namespace DradaTra.Mobile.Core.Converters
{
    public class StatusIdToText : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The hard cast throws if the bound value is not an ApiReport, and a null value fails
            // on the Completed read below.
            var report = (ApiReport) value;
            // Because Completed is checked first, a completed report shows the completed text
            // whatever its status id is.
            if (report.Completed)
                return AppStrings.Status_Completed;
            if (report.StatusId != null)
            {
                switch (report.StatusId.Value)
                {
                    case (int) EStatus.ACTION_FIRST:
                        return AppStrings.Status_Open;
                    case 3:
                        return AppStrings.Status_InProgress;
                    case (int) EStatus.ACTION_COMPLETE:
                        return AppStrings.Status_Closed;
                    case (int) EStatus.REJECTED:
                        return AppStrings.Status_Unjustified;
                }
            }
            return AppStrings.Status_Unknown;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
