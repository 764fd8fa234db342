using Android.App;
using DradaTra.LoveCleanStreets.Droid.Implementation;

namespace DradaTra.LoveCleanStreets.Droid
{
    /// <summary>
    /// The launcher: shown while Setup runs, then the app start shows the first screen.
    /// </summary>
    [Activity(Label = "@string/application_name", MainLauncher = true, NoHistory = true, Theme = "@style/Theme.App")]
    public class SplashScreen : LcsSplashScreenActivity
    {
    }
}
