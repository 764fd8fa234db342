// Stand-in for Xamarin.Android's Android.Views view tree: views keep their state (id, visibility, focus, layout params, children) and raise their events; nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public interface IViewParent
    {
        IViewParent Parent { get; }
    }

    public class View : Java.Lang.Object
    {
        private ViewStates _visibility;
        private static View _focused;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            if (attrs != null)
            {
                ApplyAttributes(attrs);
            }
        }

        public View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>Reads this class's android: attributes; each widget adds its own.</summary>
        internal virtual void ApplyAttributes(IAttributeSet attrs)
        {
            var id = attrs.GetAttributeResourceValue(XmlAttributeSet.AndroidNamespace, "id", 0);
            if (id != 0)
            {
                Id = id;
            }
            switch (attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "visibility"))
            {
                case "invisible":
                    _visibility = ViewStates.Invisible;
                    break;
                case "gone":
                    _visibility = ViewStates.Gone;
                    break;
            }
            Enabled = attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNamespace, "enabled", true);
            var background = attrs.GetAttributeResourceValue(XmlAttributeSet.AndroidNamespace, "background", 0);
            if (background != 0)
            {
                SetBackgroundResource(background);
            }
        }

        /// <summary>Resolves a literal or @string/ reference from the layout.</summary>
        internal string ReadText(IAttributeSet attrs, string name)
        {
            var value = attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, name);
            var id = ResourceTable.ResolveReference(value);
            return id != 0 ? Resources.GetString(id) : value;
        }

        public Context Context { get; }
        public Resources Resources => (Context ?? Android.App.Application.Context)?.Resources ?? Resources.Shared;
        public virtual int Id { get; set; } = -1;
        public virtual ViewStates Visibility
        {
            get => _visibility;
            set => _visibility = value;
        }
        public virtual bool Enabled { get; set; } = true;
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Drawable Background { get; set; }

        /// <summary>The drawable resource set by SetBackgroundResource, or 0 (stand-in addition).</summary>
        public int BackgroundResourceId { get; private set; }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public bool HasFocus => _focused == this;

        /// <summary>Gives this view the input focus (the one focused view of the device).</summary>
        public bool RequestFocus()
        {
            _focused = this;
            return true;
        }

        /// <summary>A window token once the view sits in a tree under an activity (stand-in: any attached view).</summary>
        public IBinder WindowToken => Parent != null ? WindowBinder : null;
        private static readonly Binder WindowBinder = new Binder();

        public event EventHandler Click;

        public virtual bool PerformClick()
        {
            var handler = Click;
            handler?.Invoke(this, EventArgs.Empty);
            return handler != null;
        }

        public virtual View FindViewById(int id) => Id == id ? this : null;

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public bool Post(Action action)
        {
            Looper.MainLooper.Enqueue(action);
            return true;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetBackgroundResource(int resid)
        {
            BackgroundResourceId = resid;
            Background = resid == 0 ? null : Resources.GetDrawable(resid);
        }

        public virtual void SetBackgroundColor(Color color)
        {
            BackgroundResourceId = 0;
            Background = new ColorDrawable(color);
        }

        public void Invalidate() { }
        public void RefreshDrawableState() => OnCreateDrawableState(0);

        public virtual int[] OnCreateDrawableState(int extraSpace) => new int[extraSpace];

        protected static int[] MergeDrawableStates(int[] baseState, int[] additionalState)
        {
            var i = baseState.Length - 1;
            while (i >= 0 && baseState[i] == 0)
            {
                i--;
            }
            Array.Copy(additionalState, 0, baseState, i + 1, additionalState.Length);
            return baseState;
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void OnFinishInflate() { }
        internal void FinishInflate() => OnFinishInflate();

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public static class MeasureSpec
        {
            public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;
        }

        public interface IOnFocusChangeListener
        {
            void OnFocusChange(View v, bool hasFocus);
        }
    }

    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());

        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
            {
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            child.LayoutParameters = @params;
            child.Parent = this;
            if (index < 0 || index > _children.Count)
            {
                _children.Add(child);
            }
            else
            {
                _children.Insert(index, child);
            }
        }

        public virtual void RemoveView(View view)
        {
            if (_children.Remove(view))
            {
                view.Parent = null;
            }
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in _children)
            {
                child.Parent = null;
            }
            _children.Clear();
        }

        public override View FindViewById(int id)
        {
            if (Id == id)
            {
                return this;
            }
            foreach (var child in _children)
            {
                var found = child.FindViewById(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        /// <summary>Layout params for a child element of this group, from its layout_ attributes.</summary>
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(Context context, IAttributeSet attrs)
                : this(ReadSize(attrs, "layout_width"), ReadSize(attrs, "layout_height")) { }

            public int Width { get; set; }
            public int Height { get; set; }

            private static int ReadSize(IAttributeSet attrs, string name)
            {
                var value = attrs?.GetAttributeValue(XmlAttributeSet.AndroidNamespace, name);
                switch (value)
                {
                    case null:
                    case "wrap_content":
                        return WrapContent;
                    case "match_parent":
                    case "fill_parent":
                        return MatchParent;
                    default:
                        return (int)TypedValue.ParseDimension(value, Resources.Shared.DisplayMetrics);
                }
            }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public MarginLayoutParams(Context context, IAttributeSet attrs) : base(context, attrs) { }
        }
    }

    public class MotionEvent : Java.Lang.Object
    {
    }

    public enum Keycode
    {
        Home = 3,
        Back = 4,
        Enter = 66,
        Menu = 82,
        Search = 84
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        AdjustResize = 16,
        AdjustPan = 32
    }

    /// <summary>An activity's or dialog's window: DecorView holds the content frame (android:id/content).</summary>
    public class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            ContentFrame = new Android.Widget.FrameLayout(context) { Id = Android.Resource.Id.Content };
        }

        internal Android.Widget.FrameLayout ContentFrame { get; }
        public View DecorView => ContentFrame;
        public SoftInput SoftInputMode { get; private set; }

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
    }

    public class InflateException : Exception
    {
        public InflateException(string message, Exception inner = null) : base(message, inner) { }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    /// <summary>No keyboard exists; it only records whether one was asked for.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Shared = new InputMethodManager();

        public bool IsSoftInputShown { get; private set; }

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            var shown = IsSoftInputShown;
            IsSoftInputShown = false;
            return shown;
        }
    }
}
