using DradaTra.Mobile.Core.DataModels;
using MvvmCross.Platform;

namespace DradaTra.Mobile.Core.Utility
{
    public static class StringExtensions
    {
        /// <summary>
        /// True for a well-formed e-mail address, by the profile's own check.
        /// </summary>
        public static bool IsOk(this string email)
        {
            return email != null && Mvx.Resolve<IProfile>().EmailOk(email, false);
        }
    }
}
