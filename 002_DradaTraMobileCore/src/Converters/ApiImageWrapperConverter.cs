/*
 * Wraps a list of API images in one ApiImagesWrapper, so a view binding receives the whole list as
 * a single object.
 */
using System;
using System.Collections.Generic;
using DradaTra.Mobile.Core.DataModels.Report;
using MvvmCross.Platform.Converters;

namespace DradaTra.Mobile.Core.Converters
{
    public class ApiImageWrapperConverter : MvxValueConverter<List<ApiImage>, ApiImagesWrapper>
    {
        protected override ApiImagesWrapper Convert(List<ApiImage> value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new ApiImagesWrapper(value);
        }
    }
}
