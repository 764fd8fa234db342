using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.EventArguments;

namespace DradaTra.Mobile.Core.DataProviders.Interfaces
{
    /// <summary>
    /// Account calls to the server; each returns a result object for the caller to check.
    /// </summary>
    public interface IProfileData
    {
        /// <summary>
        /// sendValidationEmail decides whether a validation email is sent during retrieval.
        /// </summary>
        Task<ProfileValidateResult> RetrieveProfile(string email, ESendValidationEmail sendValidationEmail);

        /// <summary>
        /// Checks whether this device and email may assign reports.
        /// </summary>
        Task<CanAssignToResult> RetrieveCanAssignTo(string email, string deviceId, string appKey);

        /// <summary>
        /// Save the user account details.
        /// </summary>
        /// <param name="email">The account email address to save.</param>
        /// <param name="emailNotify">email notify setting to save.</param>
        /// <param name="smsNotify">sms notify setting to save.</param>
        /// <param name="mobile">the users mobile number.</param>
        /// <returns>An awaitable SaveResult, on completion checking the ConnectionResult of the returned object for success.</returns>
        Task<SaveResult> Save(string email, bool emailNotify, bool smsNotify, string mobile);

        /// <summary>
        /// Attempt to get help text, using the supplied encryption key.
        /// </summary>
        /// <param name="authorityId">The authority to get help text for.</param>
        /// <param name="appKey">The encryption key to use.</param>
        Task<SupportMessageResult> RetrieveHelpText(int authorityId, string appKey);
    }
}
