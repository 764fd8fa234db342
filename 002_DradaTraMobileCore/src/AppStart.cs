using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.Navigation;
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace DradaTra.Mobile.Core
{
    /// <summary>
    /// Shows the welcome screen, or the screen a push notification's hint asks for; message boxes
    /// held back while the app loaded show from then on.
    /// </summary>
    public class AppStart : MvxNavigatingObject, IMvxAppStart
    {
        public void Start(object hint = null)
        {
            var alert = hint as ExternalLinkAlert;
            if (alert != null)
            {
                if (alert.ShowWelcomeFirst)
                    ShowViewModel<WelcomeViewModel>();
                ShowViewModel<WebPageViewModel>(new { url = alert.Url });
            }
            else if (hint is ReportAssignedNavigationHint)
            {
                ShowViewModel<ReportsViewModel>();
            }
            else if (hint is EmailConfirmedNavigationHint)
            {
                ShowViewModel<ProfileViewModel>();
            }
            else
            {
                ShowViewModel<WelcomeViewModel>();
            }
            Mvx.Resolve<IGlobal>().AppLoaded = true;
        }
    }
}
