/*
 * Wraps a list of raw image byte arrays in one LocalImagesWrapper, so a view binding receives the
 * whole set as one object.
 */
using System;
using System.Collections.Generic;
using DradaTra.Mobile.Core.DataModels.Report;
using MvvmCross.Platform.Converters;

namespace DradaTra.Mobile.Core.Converters
{
    public class LocalImageWrapperConverter : MvxValueConverter<List<byte[]>, LocalImagesWrapper>
    {
        protected override LocalImagesWrapper Convert(List<byte[]> value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new LocalImagesWrapper(value);
        }
    }
}
