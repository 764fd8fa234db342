/*
 * Turns each ApiReportHistory in a bound list into an ApiReportHistoryWrapper, keeping the
 * original order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradaTra.Mobile.Core.DataModels.Report;
using MvvmCross.Platform.Converters;

namespace DradaTra.Mobile.Core.Converters
{
    public class ApiReportHistoryConverter : MvxValueConverter<IList<ApiReportHistory>, IList<ApiReportHistoryWrapper>>
    {
        protected override IList<ApiReportHistoryWrapper> Convert(IList<ApiReportHistory> value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null input list throws here, because Select is called on it directly.
            return value.Select(h => new ApiReportHistoryWrapper(h)).ToList();
        }
    }
}
