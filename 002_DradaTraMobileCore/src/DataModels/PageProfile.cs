/*
 * Holds a user's contact email and mobile number with their two notification choices; the
 * constructor resets them to empty strings and false, and SetDefaults can do so again later.
 */
namespace DradaTra.Mobile.Core.DataModels
{
    public class PageProfile
    {
        public PageProfile()
        {
            SetDefaults();
        }

        public string Email { get; set; }

        public string Mobile { get; set; }

        public bool NotifyByEmail { get; set; }

        public bool NotifyBySMS { get; set; }

        #region Methods

        public void SetDefaults()
        {
            Email = string.Empty;
            Mobile = string.Empty;
            NotifyByEmail = false;
            NotifyBySMS = false;
        }

        #endregion
    }
}
