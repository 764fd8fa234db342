using Android.App;
using Android.Content.PM;
using DradaTra.Mobile.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// A feed of type List: its items as a list.
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LocalInfoList : LocalInfoFeed<LocalInfoListViewModel>
    {
        public LocalInfoList() : base(Resource.Layout.local_info_list)
        {
        }
    }
}
