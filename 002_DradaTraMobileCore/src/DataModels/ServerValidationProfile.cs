namespace DradaTra.Mobile.Core.DataModels
{
    /// <summary>
    /// The profile as the server last answered for it: validation state, preferences and staff
    /// permissions. Strings start empty, as on PageProfile.
    /// </summary>
    public class ServerValidationProfile
    {
        public ServerValidationProfile()
        {
            Email = string.Empty;
            Mobile = string.Empty;
        }

        public bool Validated { get; set; }

        public string Email { get; set; }

        public string Mobile { get; set; }

        public bool NotifyByEmail { get; set; }

        public bool NotifyBySMS { get; set; }

        public bool CanAssignFromDevice { get; set; }

        public bool CanBeAssignedTo { get; set; }

        public bool CanCloseReports { get; set; }

        public bool CanMarkReportUnjustified { get; set; }

        public bool CanSeeUnapprovedReports { get; set; }

        public bool CanViewAssignedReports { get; set; }
    }
}
