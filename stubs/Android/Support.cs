// Stand-in for the Android support library's widgets and helpers (ContextCompat, MenuItemCompat, ViewPager, SwipeRefreshLayout, AppCompatActivity, ActionBar, SearchView): state only, nothing drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);
    }
}

namespace Android.Support.V4.View
{
    public static class MenuItemCompat
    {
        public interface IOnActionExpandListener
        {
            bool OnMenuItemActionCollapse(IMenuItem item);
            bool OnMenuItemActionExpand(IMenuItem item);
        }

        public static bool CollapseActionView(IMenuItem item) => item.CollapseActionView();
        /// <summary>
        /// Gives null for any item that is not an OptionsMenuItem, whereas the support library
        /// returns the action view of whatever menu item it is given.
        /// </summary>
        public static Android.Views.View GetActionView(IMenuItem item) => (item as OptionsMenuItem)?.ActionView;

        public static IMenuItem SetOnActionExpandListener(IMenuItem item, IOnActionExpandListener listener)
        {
            // Items of any other type get no listener and the call silently does nothing, unlike
            // the support library, which sets the expand listener on any menu item.
            if (item is OptionsMenuItem menuItem)
            {
                menuItem.ExpandListener = expand => expand ? listener.OnMenuItemActionExpand(item) : listener.OnMenuItemActionCollapse(item);
            }
            return item;
        }
    }

    public abstract class PagerAdapter : Java.Lang.Object
    {
        internal event EventHandler Changed;

        public abstract int Count { get; }
        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException("Required method InstantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new NotSupportedException("Required method DestroyItem was not overridden");
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();
    }

    /// <summary>Pages from a PagerAdapter (current page plus OffscreenPageLimit either side).</summary>
    public class ViewPager : ViewGroup
    {
        private readonly Dictionary<int, Java.Lang.Object> _items = new Dictionary<int, Java.Lang.Object>();
        private PagerAdapter _adapter;
        private int _current;

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public int OffscreenPageLimit { get; set; } = 1;

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    _adapter.Changed -= OnAdapterChanged;
                    _adapter.StartUpdate(this);
                    foreach (var item in _items)
                    {
                        _adapter.DestroyItem(this, item.Key, item.Value);
                    }
                    _adapter.FinishUpdate(this);
                    _items.Clear();
                }
                _adapter = value;
                _current = 0;
                if (_adapter != null)
                {
                    _adapter.Changed += OnAdapterChanged;
                    Populate();
                }
            }
        }

        public int CurrentItem
        {
            get => _current;
            set => SetCurrentItem(value, true);
        }

        /// <summary>The current page's view (stand-in addition).</summary>
        public Android.Views.View CurrentView
        {
            get
            {
                if (_adapter == null || !_items.TryGetValue(_current, out var item))
                {
                    return null;
                }
                for (var i = 0; i < ChildCount; i++)
                {
                    if (_adapter.IsViewFromObject(GetChildAt(i), item))
                    {
                        return GetChildAt(i);
                    }
                }
                return null;
            }
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count == 0)
            {
                return;
            }
            // The smoothScroll argument is ignored: the page changes at once, with no scroll
            // animation.
            item = Math.Max(0, Math.Min(item, _adapter.Count - 1));
            if (item == _current)
            {
                return;
            }
            _current = item;
            Populate();
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        /// <summary>
        /// Always returns true, so child views never receive touch events; the real ViewPager
        /// intercepts only once the user starts dragging horizontally.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev) => true;

        public override bool OnTouchEvent(MotionEvent e) => true;

        private void OnAdapterChanged(object sender, EventArgs e)
        {
            _current = Math.Max(0, Math.Min(_current, _adapter.Count - 1));
            Populate();
        }

        private void Populate()
        {
            var count = _adapter.Count;
            if (count == 0)
            {
                return;
            }
            _adapter.StartUpdate(this);
            var first = Math.Max(0, _current - OffscreenPageLimit);
            var last = Math.Min(count - 1, _current + OffscreenPageLimit);
            foreach (var position in _items.Keys.Where(p => p < first || p > last).ToList())
            {
                _adapter.DestroyItem(this, position, _items[position]);
                _items.Remove(position);
            }
            for (var position = first; position <= last; position++)
            {
                if (!_items.ContainsKey(position))
                {
                    _items[position] = _adapter.InstantiateItem(this, position);
                }
            }
            _adapter.SetPrimaryItem(this, _current, _items[_current]);
            _adapter.FinishUpdate(this);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Refreshing { get; set; }
        public event EventHandler Refresh;

        /// <summary>
        /// Empty body: the colours are ignored, whereas the support library sets the colours of the
        /// refresh spinner.
        /// </summary>
        public void SetColorScheme(params int[] colorResIds) { }

        /// <summary>The user's pull-to-refresh: shows the spinner and raises Refresh (stand-in addition).</summary>
        public void PerformRefresh()
        {
            if (!Enabled)
            {
                return;
            }
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        public bool IsShowing { get; private set; } = true;
        public bool DisplayHomeAsUpEnabled { get; private set; }
        public bool DisplayShowHomeEnabled { get; private set; } = true;
        public bool ShowHideAnimationEnabled { get; private set; } = true;
        public string Title { get; set; }

        public void Show() => IsShowing = true;
        public void Hide() => IsShowing = false;
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUpEnabled = showHomeAsUp;
        public void SetDisplayShowHomeEnabled(bool showHome) => DisplayShowHomeEnabled = showHome;
        public void SetShowHideAnimationEnabled(bool enabled) => ShowHideAnimationEnabled = enabled;
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public AppCompatActivity() { }

        public ActionBar SupportActionBar { get; } = new ActionBar();
    }
}

namespace Android.Support.V7.Widget
{
    /// <summary>The query field: focused while its menu item is expanded, until ClearFocus.</summary>
    public class SearchView : LinearLayout, ICollapsibleActionView
    {
        private Android.Views.View.IOnFocusChangeListener _queryTextFocusListener;
        private bool _focused;

        public SearchView(Context context) : base(context) { }
        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Query { get; private set; } = string.Empty;

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        /// <summary>Sets the query (raising QueryTextChange) and, when submit is true, QueryTextSubmit; as on Android, a blank query is not submitted.</summary>
        public void SetQuery(string query, bool submit)
        {
            Query = query ?? string.Empty;
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, Query));
            if (submit && Query.Trim().Length > 0)
            {
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(false, Query));
            }
        }

        public void SetOnQueryTextFocusChangeListener(Android.Views.View.IOnFocusChangeListener listener) => _queryTextFocusListener = listener;

        public void ClearFocus() => SetFocused(false);

        public void OnActionViewExpanded() => SetFocused(true);

        /// <summary>Collapsing clears the query, then the focus.</summary>
        public void OnActionViewCollapsed()
        {
            SetQuery(string.Empty, false);
            SetFocused(false);
        }

        private void SetFocused(bool focused)
        {
            if (_focused != focused)
            {
                _focused = focused;
                _queryTextFocusListener?.OnFocusChange(this, focused);
            }
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText)
            {
                Handled = handled;
                NewText = newText;
            }

            public bool Handled { get; set; }
            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query)
            {
                Handled = handled;
                Query = query;
            }

            public bool Handled { get; set; }
            public string Query { get; }
        }
    }
}
