using Android.App;
using Android.Content.PM;
using DradaTra.Mobile.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// A feed of type Calendar: its items as events with their dates.
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LocalInfoCalendar : LocalInfoFeed<LocalInfoCalendarViewModel>
    {
        public LocalInfoCalendar() : base(Resource.Layout.local_info_calendar)
        {
        }
    }
}
