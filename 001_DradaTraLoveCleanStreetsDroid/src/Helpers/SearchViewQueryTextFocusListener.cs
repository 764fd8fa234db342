/*
 * Watches focus on a search view's text field. On each change it stores the new state in HasFocus.
 * When focus is lost, it collapses the menu item's action view if always-close was requested or
 * the query is empty. It then raises FocusChanged.
 */
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Java.Lang;
using System;
using View = Android.Views.View;

namespace DradaTra.LoveCleanStreets.Droid.Helpers
{
    public class SearchViewQueryTextFocusListener : Java.Lang.Object, View.IOnFocusChangeListener
    {
        private IMenuItem _item;
        private bool _alwaysCloseOnLoseFocus;
        private SearchView _searchView;

        public bool HasFocus { get; private set; }

        public SearchViewQueryTextFocusListener(IMenuItem item, bool alwaysCloseOnLoseFocus, SearchView searchView = null)
        {
            _item = item;
            _alwaysCloseOnLoseFocus = alwaysCloseOnLoseFocus;
            _searchView = searchView;
            HasFocus = false;
        }

        public void OnFocusChange(View v, bool hasFocus)
        {
            HasFocus = hasFocus;

            if (!hasFocus)
            {
                // When _alwaysCloseOnLoseFocus is false the search view's query is read, so a
                // search view must be passed in that mode; typed text keeps the view expanded.
                if (_alwaysCloseOnLoseFocus || string.IsNullOrEmpty(_searchView.Query))
                {
                    MenuItemCompat.CollapseActionView(_item);
                }
            }

            FocusChanged?.Invoke(this, new FocusChangedEventArgs(hasFocus));
        }

        /// <summary>
        /// Raised after any collapse, with the same focus value that HasFocus now holds.
        /// </summary>
        public EventHandler<FocusChangedEventArgs> FocusChanged;
    }
}
