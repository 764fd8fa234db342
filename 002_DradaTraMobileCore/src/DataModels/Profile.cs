/*
 * User profile and app preferences. Server permissions come from LastServerValidationAttempt, but
 * each permission getter gives it only while IsPageProfileValidated holds: the server marked the
 * attempt validated, and the email being edited is well formed and equal to the validated one. The
 * setters for mobile and notification choices always write to PageProfile and copy into the
 * validated record only in that state. Reset sets every default and is also called by the
 * constructor, after the configuration is stored, because the test-server default reads it.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using DradaTra.Mobile.Core.DataModels.LocalInformation;

namespace DradaTra.Mobile.Core.DataModels
{
    public class MobileUser : ServerValidationProfile
    {
    }
        
    public class Profile : IProfile
    {
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Case-insensitive pattern used by EmailOk for a local part, an @ sign and a dotted
        /// domain.
        /// </summary>
        private const string emailRegex = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|" + @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)" + @"@([a-z0-9]|[a-z0-9][\w\.-]*[a-z0-9])\.[a-z][a-z\.]*[a-z]$";

        public Profile(IConfiguration configuration)
        {
            _configuration = configuration;
            Reset();
        }
        public ServerValidationProfile LastServerValidationAttempt { get; set; }

        public PageProfile PageProfile { get; set; }

        public bool CanIncludeUnapproved
        {
            get { return IsPageProfileValidated() && LastServerValidationAttempt.CanSeeUnapprovedReports; }
        }

        public bool CanMarkReportUnjustified
        {
            get { return IsPageProfileValidated() && LastServerValidationAttempt.CanMarkReportUnjustified; }
        }

        public bool CanCloseReports
        {
            get { return IsPageProfileValidated() && LastServerValidationAttempt.CanCloseReports; }
        }

        public bool CanAssignFromDevice
        {
            get { return IsPageProfileValidated() && LastServerValidationAttempt.CanAssignFromDevice; }
        }

        public bool CanViewAssignedReports
        {
            get { return IsPageProfileValidated() && LastServerValidationAttempt.CanViewAssignedReports; }
        }
        public bool NearbyReportsEnabled { get; set; }

        public EMapMode MapMode { get; set; }

        public bool UseTestServers { get; set; }

        public bool UseLocationServices { get; set; }

        public int CurrentLocalAuthorityId { get; set; }

        public int NumberOfDaysForPublishedReports { get; set; }

        public string SearchExpression { get; set; }

        public string TestServerAddress { get; set; }

        /// <summary>
        /// Uses TestServerAddress when UseTestServers is on and the fixed production address
        /// otherwise.
        /// </summary>
        public string ServerAddress
        {
            get
            {
                if (UseTestServers)
                {
                    return TestServerAddress;
                }
                return "https://api.reportapp.example/";
            }
        }

        public string ServerAddressMobile
        {
            // Joins by plain concatenation, so the base address must end with a slash.
            get { return ServerAddress + "MobileService.svc"; }
        }

        public List<LocalInfoFeedSetting> LocalInfoFeedSettings { get; set; }

        public bool SafetyAlertShown { get; set; }

        public bool ShowSafetyAlertAtStartup { get; set; }

        public bool SwitchOffVersionThree { get; set; }

        public string MoreInfoUrl { get; set; }

        /// <summary>
        /// The email comparison is case-sensitive: a profile validated with one address stops being
        /// validated once the page email differs by case or by any other character. PageProfile
        /// must not be null.
        /// </summary>
        public bool IsPageProfileValidated()
        {
            if (LastServerValidationAttempt != null && LastServerValidationAttempt.Validated &&
                EmailOk(PageProfile.Email,false) && PageProfile.Email == LastServerValidationAttempt.Email
)
            {
                return true;
            }
            return false;
        }

        public bool IsPageProfileEmailWellFormed()
        {
            return EmailOk(PageProfile.Email, false);
        }

        /// <summary>
        /// The email must not be null, because its Length is read first. An empty string passes
        /// only when emptyStringIsOk is true; anything else must match emailRegex.
        /// </summary>
        public bool EmailOk(string email, bool emptyStringIsOk)
        {
            if (emptyStringIsOk && email.Length == 0)
            {
                return true;
            }
            if (email.Length == 0)
            {
                return false;
            }
            if (!Regex.IsMatch(email, emailRegex, RegexOptions.IgnoreCase))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when the page mobile number differs from the one last validated on the server.
        /// </summary>
        public bool ShowSaveButton()
        {
            return LastServerValidationAttempt.Mobile != PageProfile.Mobile;
        }

        public void SetMobile(string mobile)
        {
            PageProfile.Mobile = mobile;
            if (IsPageProfileValidated())
            {
                LastServerValidationAttempt.Mobile = mobile;
            }            
        }

        /// <summary>
        /// The value is read with .Value, so callers must pass a non-null flag.
        /// </summary>
        public void SetNotifyByEmail(bool? email)
        {
            PageProfile.NotifyByEmail = email.Value;
            if (IsPageProfileValidated())
            {
                LastServerValidationAttempt.NotifyByEmail = email.Value;
            }
        }
        public void SetNotifyBySms(bool? sms)
        {
            PageProfile.NotifyBySMS = sms.Value;
            if (IsPageProfileValidated())
            {
                LastServerValidationAttempt.NotifyBySMS = sms.Value;
            }
        }

        private LocalInfoFeedSetting CreateLocalInfoFeedSetting(Feed feed)
        {
            var newFeedSetting = new LocalInfoFeedSetting(feed, true);
            LocalInfoFeedSettings.Add(newFeedSetting);
            return newFeedSetting;
        }

        /// <summary>
        /// Sets Enabled on each feed from the saved settings. The authority comes from the first
        /// feed, so all feeds are treated as belonging to one authority. With no first feed, every
        /// feed is disabled.
        /// </summary>
        public void FilterFeeds(IList<Feed> feeds)
        {
            int? authorityId = feeds.FirstOrDefault()?.AuthorityId;
            if (authorityId == null)
            {
                foreach (var feed in feeds)
                {
                    feed.Enabled = false;
                }
            }
            else
            {
                // only show feeds enabled by the user
                // automatically add new feeds that were not present in the previous version of the app                
                foreach (var feed in feeds)
                {
                    // A feed with no saved setting for this authority gets a new enabled setting,
                    // which is appended to LocalInfoFeedSettings. New feeds therefore show by
                    // default and keep their setting on later calls.
                    LocalInfoFeedSetting setting = LocalInfoFeedSettings.FirstOrDefault(s => s.AuthorityId == authorityId && s.FeedId == feed.Id) ??
                        CreateLocalInfoFeedSetting(feed);
                    feed.Enabled = setting.Enabled;
                }
            }


        }

        /// <summary>
        /// Can be used to clear the user's profile
        /// </summary>
        public void Reset()
        {
            LastServerValidationAttempt = new ServerValidationProfile();
            PageProfile = new PageProfile();
            NearbyReportsEnabled = true;
            MapMode = EMapMode.Map;
            // _configuration is null-checked, so Reset can run without configuration and then
            // turns test servers off.
            UseTestServers = _configuration != null && _configuration.UseTestSystemByDefault;
            UseLocationServices = true;
            NumberOfDaysForPublishedReports = 7;
            SearchExpression = string.Empty;
            TestServerAddress = "https://apitest.reportapp.example/";
            LocalInfoFeedSettings = new List<LocalInfoFeedSetting>();
            SwitchOffVersionThree = false;
            MoreInfoUrl = null;
        }

    }
}
