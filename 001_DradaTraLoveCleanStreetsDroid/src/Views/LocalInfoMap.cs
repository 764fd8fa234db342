using Android.App;
using Android.Content.PM;
using DradaTra.Mobile.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// A feed of type Map: its items as places (the app has no map control, so they are listed).
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LocalInfoMap : LocalInfoFeed<LocalInfoMapViewModel>
    {
        public LocalInfoMap() : base(Resource.Layout.local_info_map)
        {
        }
    }
}
