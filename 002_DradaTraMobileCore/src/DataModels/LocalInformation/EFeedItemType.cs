namespace DradaTra.Mobile.Core.DataModels.LocalInformation
{
    /// <summary>
    /// Controls how to process the item, external => web page, else map and details can be presented.
    /// </summary>
    public enum EFeedItemType
    {
        /// <summary>
        /// Starts at 1, so an unset value of 0 matches no member.
        /// </summary>
        External = 1,
        Internal
    }
}
