using DradaTra.Mobile.Core.DataModels.Adverts;

namespace DradaTra.Mobile.Core.Navigation
{
    /// <summary>
    /// A client defined interface that allows a View Model to pass hints as to how
    /// to present the Target View Model.  For example, the advert processor can request an Advert View
    /// with a specific AdvertProcess.
    /// </summary>
    public interface IAdvertPresentationHint
    {
        /// <summary>
        /// Null when no advert process applies.
        /// </summary>
        AdvertProcess? AdvertProcess { get; }
    }
}
