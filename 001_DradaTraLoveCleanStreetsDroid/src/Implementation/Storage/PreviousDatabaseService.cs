/*
 * Carries a user's email over from a file named LCS_DB in the app's private storage. IsPresent
 * looks for that file. LoadState uploads the file's raw bytes and copies the returned email into
 * the page profile; if the reply marks the account confirmed, it confirms this device through
 * ConfirmDeviceService and then validates the profile. A failed upload or any exception publishes
 * one toast message.
 */
using Android.Content;
using MvvmCross.Plugins.Messenger;
using DradaTra.LoveCleanStreets.Droid.Infrastructure;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Enums;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;
using System.Linq;
using File = Java.IO.File;
using FileNotFoundException = Java.IO.FileNotFoundException;
using Stream = System.IO.Stream;
using MemoryStream = System.IO.MemoryStream;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataProviders;
using System;

namespace DradaTra.LoveCleanStreets.Droid.Implementation.Storage
{
    /// <summary>
    /// Reply body of the file upload, read as UserDetails: the email to adopt and whether that
    /// account was already confirmed.
    /// </summary>
    public class UserDetails
    {
        public string EmailAddress { get; set; }

        public bool Confirmed { get; set; }
    }

    /// <summary>
    /// Posts an email and device id pair to a fixed relative route and reports only the call's
    /// Success flag; the string reply body is not used.
    /// </summary>
    public class ConfirmDeviceService : IConfirmDeviceService
    {
        private readonly IRestService _restService;

        public ConfirmDeviceService(IRestService restService)
        {
            _restService = restService;
        }

        public async Task<bool> ConfirmDevice(string email, string deviceUuid)
        {
            var confirm = new Confirm(email, deviceUuid);

            var confirmResponse = await _restService.Post<string>(new PostJsonHttpRequestOptions<Confirm>("v2/c63bb886-f7c3-4650-842f-b50e536127e1", confirm));

            return confirmResponse.Success;
        }

        /// <summary>
        /// Request body for device confirmation; private setters keep it fixed after construction.
        /// </summary>
        public class Confirm
        {
            public Confirm(string email, string deviceUuid)
            {
                Email = email;
                DeviceUuid = deviceUuid;
            }

            public string Email { get; private set; }

            public string DeviceUuid { get; private set; }
        }
    }

    internal class PreviousDatabaseService : IPreviousDatabaseService
    {
        private readonly IMvxMessenger _messenger;
        private readonly IProgressReport _progressReport;
        private readonly IProfile _profile;
        private readonly IGlobal _global;
        private readonly IDevice _device;
        private readonly IConfirmDeviceService _confirmDeviceService;
        private readonly IProfileService _profileService;
        private readonly IRestService _restService;

        private ILanguageService _languageService;

        public PreviousDatabaseService(IMvxMessenger messenger, IProgressReport progressReport, IProfile profile, IGlobal global, IDevice device, IConfirmDeviceService confirmDeviceService, IProfileService profileService, IRestService restService, ILanguageService languageService)
        {
            _messenger = messenger;
            _progressReport = progressReport;
            _profile = profile;
            _global = global;
            _device = device;
            _confirmDeviceService = confirmDeviceService;
            _profileService = profileService;
            _restService = restService;
            _languageService = languageService;
        }

        public bool IsPresent()
        {
            // Each null check guards one link of the chain used below, so during startup or with
            // no foreground activity the method gives false instead of throwing.
            if (LcsApplication.Instance == null)
            {
                return false;
            }

            if (LcsApplication.Instance.CurrentActivity == null)
            {
                return false;
            }

            // FileList gives the names in the app's private files directory, and == compares them
            // exactly and case-sensitively.
            if (LcsApplication.Instance.CurrentActivity.FileList().Any(s => s == "LCS_DB"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// As async void, the method cannot be awaited by callers; errors inside the try are caught
        /// here and reported by toast.
        /// </summary>
        public async void LoadState()
        {
            var success = true;

            try
            {
                // The file is read through CurrentActivity, so IsPresent should give true first; a
                // missing file throws, and the catch below turns that into the failure toast.
                using var stream = LcsApplication.Instance.CurrentActivity.OpenFileInput("LCS_DB");

                var memoryStream = new MemoryStream();
                stream.CopyTo(memoryStream);

                var bytes = memoryStream.ToArray();

                var userDetailsResponse =

                await _restService.Post<UserDetails>(
                    new PostByteArrayHttpRequestOptions("https://databaseparser.example/api/database/", bytes, true));

                // Only an unsuccessful upload reply marks failure; a successful reply keeps
                // success true even when device confirmation or validation is skipped.
                if (userDetailsResponse.Success)
                {
                    // The email is stored before any confirmation, so an unconfirmed account still
                    // leaves the email in the profile.
                    _profile.PageProfile.Email = userDetailsResponse.Content.EmailAddress;

                    if (userDetailsResponse.Content.Confirmed)
                    {
                        // Uses the email just stored and this device's id; a false result skips
                        // validation without showing the toast.
                        var confirmedOnThisDevice = await _confirmDeviceService.ConfirmDevice(_profile.PageProfile.Email, _device.DeviceId);

                        if (confirmedOnThisDevice)
                        {
                            // Validation runs only after both the account and this device are
                            // confirmed.
                            await _profileService.Validate(_profile.PageProfile.Email, ESendValidationEmail.DontSend, false);
                        }
                    }
                }
                else
                {
                    success = false;
                }
            }
            catch
            {
                // The catch takes every exception, from file reading or the network alike, so a
                // single toast covers all of them.
                success = false;
            }

            if (!success)
            {
                // The toast text is looked up in the General language source under the key shown.
                _messenger.Publish(new ToastMessage(this, _languageService.GetString(LanguageSource.General, "Language_DatabaseUpgradeFailed")));
            }
        }
    }
}
