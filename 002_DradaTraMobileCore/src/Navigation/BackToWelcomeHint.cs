/*
 * A presentation hint, also an IAdvertPresentationHint, that carries an optional AdvertProcess,
 * which stays null when no argument is given.
 */
using DradaTra.Mobile.Core.DataModels.Adverts;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.Navigation
{
    public class BackToWelcomeHint : MvxPresentationHint, IAdvertPresentationHint
    {
        public AdvertProcess? AdvertProcess { get; private set;}
        public BackToWelcomeHint(AdvertProcess? advertProcess = null) : base()
        {
            AdvertProcess = advertProcess;
        }
    }
}
