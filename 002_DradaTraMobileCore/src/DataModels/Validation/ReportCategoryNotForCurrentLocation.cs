/*
 * Validation rule that raises an error when a selected category may not belong to the report's
 * current location. Report updates are never checked, and a report with no category passes this
 * rule.
 */
using System;
using DradaTra.Mobile.Core.DataModels.Report;
using System.Linq;
using MvvmCross.Core.ViewModels;
using DradaTra.Mobile.Core.Navigation;

namespace DradaTra.Mobile.Core.DataModels.Validation
{
    public class ReportCategoryNotForCurrentLocation : MvxNavigatingObject, IReportValidationRule
    {
        public ReportCategoryNotForCurrentLocation(IProgressReport report, string message)
        {
            _report = report;
            _message = message;
        }

        public IReportIssue CheckForIssue()
        {
            if (IsReportUpdate())
            {
                return null;
            }

            // An issue arises when the category is absent from the categories loaded for this
            // exact location, when those categories were loaded for another location, or when no
            // categories are loaded to check against.
            return CategoryNotCorrect() || CannotValidateBecauseAuthorityCategoriesNotLoaded() ? CreateIssue() : null;
        }

        private bool IsReportUpdate()
        {
            return _report.IsReportUpdate;
        }

        private bool CategorySelected()
        {
            return _report.Category != null;
        }

        private bool AuthorityCategoriesLoaded()
        {
            return _report.AuthorityCategories != null;
        }

        /// <summary>
        /// Both coordinates must differ by less than 0.0000001. For example, a report at latitude
        /// 51.5 with categories loaded at 51.5000002 differs by 0.0000002, so it counts as a
        /// different location.
        /// </summary>
        private bool AuthorityCategoriesAreForCurrentLocation()
        {
            return Math.Abs(_report.Latitude - _report.AuthorityCategories.Location.Latitude) < 0.0000001 &&
                   Math.Abs(_report.Longitude - _report.AuthorityCategories.Location.Longitude) < 0.0000001;
        }

        private bool CurrentCategoryIsPresentInCurrentAuthorityCategories()
        {
            return _report.AuthorityCategories.Categories.Any(c => c.Id == _report.Category.Id);
        }

        private bool CategoryNotCorrect()
        {
            // The order of the && checks matters: AuthorityCategories is confirmed non-null before
            // its location or its categories are read.
            return CategorySelected() && AuthorityCategoriesLoaded() && (!AuthorityCategoriesAreForCurrentLocation() || !CurrentCategoryIsPresentInCurrentAuthorityCategories());
        }

        private bool CannotValidateBecauseAuthorityCategoriesNotLoaded()
        {
            return CategorySelected() && !AuthorityCategoriesLoaded();
        }

        private ReportError CreateIssue()
        {
            return new ReportError(_message, () => ChangePresentation(new BackToDetailsView(ReportDetailToShow.CreateForCategory())));
        }

        private readonly IProgressReport _report;
        private readonly string _message;
    }
}
