using System;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace DradaTra.LoveCleanStreets.Droid.The_App
{
    /// <summary>
    /// Android implementation for determining the correct
    /// file paths for the SQLite database(s).
    /// </summary>
    public class DatabaseLocation : AbstractDatabaseLocation
    {
        /// <summary>
        /// Gets the personal folder for the current Android device.
        /// </summary>
        /// <value>The personal folder.</value>
        public override string PersonalFolder
        {
            get
            {
                // On Xamarin.Android, Personal maps to the app's private files directory, which is
                // removed when the app is uninstalled.
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
        }
    }
}
