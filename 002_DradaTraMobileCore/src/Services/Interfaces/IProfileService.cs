using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Provides services to support the profile operations.
    /// </summary>
    public interface IProfileService
    {
        /// <summary>
        /// Controls the validation of the details of a user account with
        /// the reports website. If show message is true it will display
        /// a dialog box if the validate operation failed or server could
        /// not be contacted.
        /// </summary>
        Task Save(string email, string mobile, bool notifyByEmail, bool notifyBySms);

        /// <summary>
        /// When showMessage is true a dialog appears if validation fails or the server cannot be
        /// reached.
        /// </summary>
        Task Validate(string email, ESendValidationEmail sendValidationEmail, bool showMessage);

		/// <summary>
		/// Reloads the account that was already validated.
		/// </summary>
		Task ReloadValidatedAccount();
    }
}
