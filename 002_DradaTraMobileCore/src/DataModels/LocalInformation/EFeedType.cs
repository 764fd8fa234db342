namespace DradaTra.Mobile.Core.DataModels.LocalInformation
{
    /// <summary>
    /// The required presentation type for this feed.
    /// </summary>
    public enum EFeedType
    {
        /// <summary>
        /// Starts at 1, so an unset value of 0 matches no member.
        /// </summary>
        List = 1,
        Calendar,
        Map,
        Promotional,
        External
    }
}
