/*
 * Validation rule that raises an error while the profile's page email fails its well-formed check.
 */
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;

namespace DradaTra.Mobile.Core.DataModels.Validation
{
    public class ProfileNeedsEmail : MvxNavigatingObject, IReportValidationRule
    {
        public ProfileNeedsEmail(IProfile profile, string message)
        {
            _profile = profile;
            _message = message;
        }

        public IReportIssue CheckForIssue()
        {
            if (_profile.IsPageProfileEmailWellFormed())
            {
                return null;
            }

            // Resolving opens the profile view model so the email can be entered.
            return new ReportError(_message, () => ShowViewModel<ProfileViewModel>());
        }

        private readonly IProfile _profile;
        private readonly string _message;
    }
}
