namespace DradaTra.Mobile.Core.DataModels.Adverts
{
    /// <summary>
    /// This enumeration exists to associate a process with an advert because it is not possible to rely on knowledge of the view model type
    /// in the Core library. Ultimately a more extensible way of doing this would be to have call once at view model creation, rather than relying
    /// this on enumerated types in the core library.
    /// </summary>
    public enum AdvertProcess
    {
        /// <summary>
        /// Names the process an advert belongs to, so the core library need not know view model
        /// types.
        /// </summary>
        SentReport
    }
}
