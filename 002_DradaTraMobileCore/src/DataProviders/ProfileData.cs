/*
 * Talks to the profile and help text endpoints over the app's HTTP client and turns their XML
 * replies into result objects. Each call builds a URL through Constants and sends it. It then
 * checks, in order, that a connection was made and that the status code reports success.
 * Connection, status and XML errors come back as results with a non-Ok ConnectionResult rather
 * than as exceptions. Replies are parsed with XDocument and read field by field through XmlHelper.
 * RetrieveProfile and Save take the device id and app key from the injected device and
 * configuration, while the other two calls take them as arguments.
 */
namespace DradaTra.Mobile.Core.DataProviders
{
    using System;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Xml;
    using System.Xml.Linq;

    using DradaTra.Mobile.Core.DataModels;
    using DradaTra.Mobile.Core.DataProviders.Interfaces;
    using DradaTra.Mobile.Core.Utility;

    public class ProfileData : IProfileData
    {
        private readonly ILcsHttpClient _lcsHttpClient;
        private readonly IDevice _device;
        private readonly IConfiguration _configuration;

        public ProfileData(ILcsHttpClient lcsHttpClient, IDevice device, IConfiguration configuration)
        {
            _lcsHttpClient = lcsHttpClient;
            _device = device;
            _configuration = configuration;
        }

        #region Interface Implementation
        public async Task<EventArguments.ProfileValidateResult> RetrieveProfile(string email, ESendValidationEmail sendValidationEmail)
        {
            // The URL is built from the email, whether the server should send a validation email,
            // and the caller's device id and app key.
            var builtUrl =  Constants.BuildProfileUrl_Retrieve(
                email,
                sendValidationEmail,
                _device.DeviceId, 
                _configuration.AppKey);

            var result = await _lcsHttpClient.Send(new GetHttpRequestOptions(builtUrl));
            // Any connection failure is reported as InvalidReply, not as the client's own
            // ConnectionResult, unlike in RetrieveHelpText.
            if (result.ConnectionResult != EConnectionResult.Ok)
            {
                return new EventArguments.ProfileValidateResult { ConnectionResult = EConnectionResult.InvalidReply};
            }

            // After an Ok connection, the result is cast to the success interface so its status
            // and body can be read.
            var success = (ILcsHttpRequestSuccess) result;
            if (success.IsSuccessStatusCode)
            {
                try
                {
                    // A body that is not well-formed XML, an empty one included, makes Parse throw
                    // XmlException, which is reported as InvalidReply below.
                    var root = XDocument.Parse(success.ReadContentAsAString()).Root;
                    // A Validated element equal to true yields the full profile with its
                    // notification choices, mobile number and permissions; a missing element
                    // counts as false.
                    if (XmlHelper.GetBool(root, "Validated"))
                    {
                        // Element names are the server's; CanViewAssignedReports is read from
                        // CanViewAssignedToMe.
                        var lastValidatedProfile = new ServerValidationProfile
                        {
                            Validated = true,
                            Email = email,
                            NotifyByEmail = XmlHelper.GetBool(root, "EmailNotify"),
                            NotifyBySMS = XmlHelper.GetBool(root, "SMSNotify"),
                            Mobile = XmlHelper.GetStringValue(root, "Mobile"),
                            CanAssignFromDevice = XmlHelper.GetBool(root, "CanAssignFromDevice"),
                            CanBeAssignedTo = XmlHelper.GetBool(root, "CanBeAssignedTo"),
                            CanCloseReports = XmlHelper.GetBool(root, "CanCloseReports"),
                            CanMarkReportUnjustified = XmlHelper.GetBool(root, "CanMarkReportUnjustified"),
                            CanSeeUnapprovedReports = XmlHelper.GetBool(root, "CanSeeUnapprovedReports"),
                            CanViewAssignedReports = XmlHelper.GetBool(root, "CanViewAssignedToMe")
                        };

                        return new EventArguments.ProfileValidateResult
                           {
                              ConnectionResult = EConnectionResult.Ok,
                              LastValidatedProfile = lastValidatedProfile
                           };
                    }
                    
                    // When the profile is not validated, it holds just the email with Validated
                    // false, and the server's Messages text is passed back, empty when the element
                    // is absent.
                    var lastAttemptedProfile = new ServerValidationProfile
                    {
                        Email = email,
                        Validated = false
                    };

                    return new EventArguments.ProfileValidateResult
                        {
                            ConnectionResult = EConnectionResult.Ok,
                            LastValidatedProfile = lastAttemptedProfile,
                            Message = XmlHelper.GetStringValue(root, "Messages")
                        };
                }
                catch (Exception e) when (e is NotSupportedException || e is XmlException)
                {
                    // Only XML and not-supported errors are turned into InvalidReply here; other
                    // exceptions from reading the reply propagate to the caller.
                    return new EventArguments.ProfileValidateResult
                           {
                               ConnectionResult = EConnectionResult.InvalidReply
                           };             
                }
            }

            // A reply with a failure status code ends here as InvalidReply, whatever its body.
            return new EventArguments.ProfileValidateResult
            {
                ConnectionResult = EConnectionResult.InvalidReply
            };
        }

        public async Task<EventArguments.CanAssignToResult> RetrieveCanAssignTo(string email, string deviceId, string appKey)
        {
            // Uses the same retrieve URL builder as RetrieveProfile, but never asks for a
            // validation email and takes the device id and app key from its arguments instead of
            // the injected services.
            var builtUrl = Constants.BuildProfileUrl_Retrieve(
                email,
                ESendValidationEmail.DontSend,
                deviceId,
                appKey);

         var result = await _lcsHttpClient.Send(new GetHttpRequestOptions(builtUrl));
         if (result.ConnectionResult != EConnectionResult.Ok)
         {
             return new EventArguments.CanAssignToResult
             {
                 ConnectionResult = EConnectionResult.InvalidReply
             };
         }

         var success = (ILcsHttpRequestSuccess) result;
         if (success.IsSuccessStatusCode)
         {
             try
             {
                 var root = XDocument.Parse(success.ReadContentAsAString()).Root;

                 // Only CanBeAssignedTo is read, and a reply without it gives false; the result
                 // also carries the requested email.
                 var canAssign =  XmlHelper.GetBool(root, "CanBeAssignedTo");

                 return new EventArguments.CanAssignToResult
                     {
                         ConnectionResult = EConnectionResult.Ok,
                         CanAssign = canAssign,
                         Email = email
                     };
             }
             catch (Exception e) when (e is NotSupportedException || e is XmlException)
             {
                 return new EventArguments.CanAssignToResult
                 {
                     ConnectionResult = EConnectionResult.InvalidReply
                 };
             }
         }

         return new EventArguments.CanAssignToResult
         {
             ConnectionResult = EConnectionResult.InvalidReply
         };
        }

        public async Task<EventArguments.SaveResult> Save(string email, bool emailNotify, bool smsNotify, string mobile)
        {
            // All values to save are handed to the URL builder; nothing else from them is passed
            // to the request.
            var builtUrl = Constants.BuildProfileUrl_Save(
                email,
                _device.DeviceId,
                _configuration.AppKey,
                emailNotify,
                smsNotify,
                mobile);

            // This object is built before sending only to hand the saved values back; nothing here
            // reads the server's reply body.
            var pageProfile = new PageProfile
            {
                Email = email,
                Mobile = mobile,
                NotifyByEmail = emailNotify,
                NotifyBySMS = smsNotify
            };

            var result = await _lcsHttpClient.Send(new PostNullHttpRequestOptions(builtUrl));
            if (result.ConnectionResult != EConnectionResult.Ok)
            {
                return new EventArguments.SaveResult(EConnectionResult.InvalidReply);
            }

            var success = (ILcsHttpRequestSuccess) result;
            if (success.IsSuccessStatusCode)
            {
                // On a success status, the result echoes the values that were sent, not anything
                // read from the server.
                return new EventArguments.SaveResult(EConnectionResult.Ok, pageProfile.Email, pageProfile.Mobile,
                    pageProfile.NotifyByEmail, pageProfile.NotifyBySMS);
            }

            return new EventArguments.SaveResult(EConnectionResult.InvalidReply);
        }

        public async Task<EventArguments.SupportMessageResult> RetrieveHelpText(int authorityId, string appKey)
        {
            // Invariant culture gives the same digits and minus sign on every device locale.
            var authorityIdAsString = authorityId.ToString(CultureInfo.InvariantCulture);

            // An authority id of 0 is sent as an empty value; for example, 12 is sent as 12, but 0
            // is sent as an empty string.
            if (authorityIdAsString == "0")
            {
                authorityIdAsString = string.Empty;
            }

            var builtUrl = Constants.BuildHelpTextUrl_Retrieve(authorityIdAsString, appKey);

            var result = await _lcsHttpClient.Send(new GetHttpRequestOptions(builtUrl));
            if (result.ConnectionResult != EConnectionResult.Ok)
            {
                // Unlike the profile calls, this passes the client's own connection result through
                // unchanged.
                return new EventArguments.SupportMessageResult { ConnectionResult = result.ConnectionResult };
            }

            // Casts to the concrete success type, where the other calls use the interface.
            var success = (LcsHttpResponseSuccess) result;
            if (success.IsSuccessStatusCode)
            {
                try
                {
                    var element = XDocument.Parse(success.ReadContentAsAString()).Root;
                    if (element != null)
                    {
                        // Each text field falls back to an empty string when its element is
                        // missing, so a partial reply still succeeds.
                        var supportMessages = new SupportMessages
                        {
                            HelpPageMoreInfoUrl = XmlHelper.GetStringValue(element, "HelpPageMoreInfoUrl"),
                            HelpPageText = XmlHelper.GetStringValue(element, "HelpPageText"),
                            PrivacyPageMoreInfoUrl = XmlHelper.GetStringValue(element, "PrivacyPageMoreInfoUrl"),
                            PrivacyPageText = XmlHelper.GetStringValue(element, "PrivacyPageText"),
                            ProfilePageText = XmlHelper.GetStringValue(element, "ProfilePageText"),
                            DeprecatedMessage = XmlHelper.GetStringValue(element, "DeprecatedMessage")
                        };

                        return new EventArguments.SupportMessageResult
                        {
                            ConnectionResult = EConnectionResult.Ok,
                            SupportMessages = supportMessages
                        };
                    }

                    return new EventArguments.SupportMessageResult
                    {
                        ConnectionResult = EConnectionResult.InvalidReply,
                        SupportMessages = null
                    };
                }
                catch
                {
                     // Any exception while reading or parsing ends here as InvalidReply with no
                     // messages, not only the XML errors caught in the profile calls.
                     return new EventArguments.SupportMessageResult
                    {
                        ConnectionResult = EConnectionResult.InvalidReply,
                        SupportMessages = null
                    };
                }
            }

            return new EventArguments.SupportMessageResult
            {
                ConnectionResult = EConnectionResult.InvalidReply,
                SupportMessages = null
            };
        }

        #endregion

    }
}
