// Stand-in for Xamarin.Android's Android.Widget: text, buttons, images, layouts, progress and toasts keep their state and raise their events; nothing is drawn.
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface ICheckable
    {
        bool Checked { get; set; }
        void Toggle();
    }

    public class TextView : View
    {
        private string _text = string.Empty;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal override void ApplyAttributes(IAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            _text = ReadText(attrs, "text") ?? string.Empty;
            Hint = ReadText(attrs, "hint");
        }

        /// <summary>Setting it raises TextChanged when the text differs.</summary>
        public string Text
        {
            get => _text;
            set
            {
                var old = _text;
                _text = value ?? string.Empty;
                if (old != _text)
                {
                    TextChanged?.Invoke(this, new TextChangedEventArgs(_text, 0, old.Length, _text.Length));
                }
            }
        }

        public string Hint { get; set; }
        public Color CurrentTextColor { get; private set; } = Color.Black;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public void SetTextColor(Color color) => CurrentTextColor = color;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public abstract class CompoundButton : Button, ICheckable
    {
        private bool _checked;

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal override void ApplyAttributes(IAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            _checked = attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNamespace, "checked", false);
        }

        /// <summary>Setting it raises CheckedChange when the value differs.</summary>
        public virtual bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value)
                {
                    return;
                }
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual void Toggle() => Checked = !Checked;

        /// <summary>A tap toggles, then raises Click.</summary>
        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal override void ApplyAttributes(IAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            var src = attrs.GetAttributeResourceValue(XmlAttributeSet.AndroidNamespace, "src", 0);
            if (src != 0)
            {
                SetImageResource(src);
            }
        }

        public Drawable Drawable { get; private set; }

        /// <summary>The resource shown through SetImageResource, or 0 (stand-in addition).</summary>
        public int ImageResourceId { get; private set; }

        public virtual void SetImageBitmap(Bitmap bm) => SetImageDrawable(bm == null ? null : new BitmapDrawable(Resources, bm));

        public virtual void SetImageDrawable(Drawable drawable)
        {
            ImageResourceId = 0;
            Drawable = drawable;
        }

        public virtual void SetImageResource(int resId)
        {
            Drawable = resId == 0 ? null : Resources.GetDrawable(resId);
            ImageResourceId = resId;
        }

        public void SetScaleType(ScaleType scaleType) { }

        public enum ScaleType
        {
            Matrix,
            FitXy,
            FitStart,
            FitCenter,
            FitEnd,
            Center,
            CenterCrop,
            CenterInside
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal override void ApplyAttributes(IAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            Orientation = attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
        }

        public Orientation Orientation { get; set; }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public LayoutParams(Context context, IAttributeSet attrs) : base(context, attrs)
            {
                var weight = attrs?.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "layout_weight");
                Weight = weight == null ? 0 : float.Parse(weight, System.Globalization.CultureInfo.InvariantCulture);
            }

            public float Weight { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal override void ApplyAttributes(IAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            Max = attrs.GetAttributeIntValue(XmlAttributeSet.AndroidNamespace, "max", 100);
            Progress = attrs.GetAttributeIntValue(XmlAttributeSet.AndroidNamespace, "progress", 0);
            Indeterminate = attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNamespace, "indeterminate", true);
        }

        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public bool Indeterminate { get; set; } = true;
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    /// <summary>Handed to Application.Host on Show; while shown (2 s short, 3.5 s long) its View has a parent.</summary>
    public class Toast : Java.Lang.Object
    {
        private readonly FrameLayout _frame;
        private readonly TextView _text;
        private int _showCount;

        public Toast(Context context)
        {
            Context = context;
            _frame = new FrameLayout(context);
            _text = new TextView(context);
            View = _text;
        }

        public Context Context { get; }
        public View View { get; set; }
        public ToastLength Duration { get; set; }
        public string Text => _text.Text;

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            var toast = new Toast(context) { Duration = duration };
            toast.SetText(text);
            return toast;
        }

        public void SetText(string s) => _text.Text = s;

        public void Show()
        {
            if (View.Parent == null)
            {
                _frame.AddView(View);
            }
            var shown = ++_showCount;
            new Handler().PostDelayed(() =>
            {
                if (shown == _showCount)
                {
                    Cancel();
                }
            }, Duration == ToastLength.Long ? 3500 : 2000);
            Application.Host?.ShowToast(this);
        }

        public void Cancel()
        {
            if (View.Parent == _frame)
            {
                _frame.RemoveView(View);
            }
        }
    }
}
