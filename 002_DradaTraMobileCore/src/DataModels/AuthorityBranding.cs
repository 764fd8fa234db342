/*
 * Per-authority branding settings: a version-three switch and an app settings block that carries a
 * more-info link.
 */
namespace DradaTra.Mobile.Core.DataModels
{

    public class AuthorityBranding
    {
        public bool SwitchOffVThree { get; set; }
        public AppSettings AppSettings { get; set; }

    }

    public class AppSettings
    {
        public string MoreInfoLink { get; set; }
    }
}
