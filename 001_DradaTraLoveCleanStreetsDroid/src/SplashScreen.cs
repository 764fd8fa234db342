using Android.App;
using DradaTra.LoveCleanStreets.Droid.Implementation;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataProviders;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace DradaTra.LoveCleanStreets.Droid
{
    /// <summary>
    /// The launcher: shown while Setup runs, then the app start shows the first screen, or, when a
    /// local information notification started the app, Welcome and then the alert's page.
    /// </summary>
    [Activity(Label = "@string/application_name", MainLauncher = true, NoHistory = true, Theme = "@style/Theme.App")]
    public class SplashScreen : LcsSplashScreenActivity
    {
        protected override void TriggerFirstNavigate()
        {
            // The notification's extras are those PushHandlerService puts in its pending intent.
            var extras = Intent?.Extras;
            var alert = extras?.GetString("type") == PushNotificationPayload.PayloadType.LocalAlert.ToString()
                ? PushNotificationHandler.GetLocalInformationAlert(extras.GetString("title"), extras.GetString("description"), extras.GetString("url"))
                : null;
            if (alert == null)
            {
                base.TriggerFirstNavigate();
                return;
            }
            alert.ShowWelcomeFirst = true;
            Mvx.Resolve<IMvxAppStart>().Start(alert);
        }
    }
}
