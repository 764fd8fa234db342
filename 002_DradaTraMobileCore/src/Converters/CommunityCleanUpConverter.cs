/*
 * Builds a CommunityCleanUpWrapper for each Category in a bound list, passing the configured
 * authority id and an optional command, then sorts the wrappers by OrderBy, highest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.CommunityCleanUps;
using DradaTra.Mobile.Core.DataModels.Report;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;

namespace DradaTra.Mobile.Core.Converters
{
    public class CommunityCleanUpConverter : MvxValueConverter<IList<Category>, IList<CommunityCleanUpWrapper>>
    {
        public int AuthorityId
        {
            // Resolved from the MvvmCross container on every read, including once per category
            // during Convert.
            get { return Mvx.Resolve<IConfiguration>().LocalInfoAuthorityId; }
        }

        protected override IList<CommunityCleanUpWrapper> Convert(IList<Category> value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A binding parameter that is not an MvxCommand<CommunityCleanUpWrapper> reaches the
            // wrappers as null through the as cast.
            return value.Select(category => new CommunityCleanUpWrapper(category, AuthorityId, parameter as MvxCommand<CommunityCleanUpWrapper>)).OrderByDescending(c => c.OrderBy).ToList();
        }
    }
}
