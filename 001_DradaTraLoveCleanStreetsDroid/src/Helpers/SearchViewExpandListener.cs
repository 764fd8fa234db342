/*
 * Menu item expand listener that returns true for every expand and collapse so the action view
 * opens and closes normally; it derives from Java.Lang.Object so it can be handed to Android.
 */
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Java.Lang;

namespace DradaTra.LoveCleanStreets.Droid.Helpers
{
    public class SearchViewExpandListener : Object, MenuItemCompat.IOnActionExpandListener
    {
        public bool OnMenuItemActionCollapse(IMenuItem item)
        {
            return true;
        }

        public bool OnMenuItemActionExpand(IMenuItem item)
        {
            return true;
        }
    }
}
