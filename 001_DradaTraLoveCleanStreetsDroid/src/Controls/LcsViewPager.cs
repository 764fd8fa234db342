using Android.Content;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    /// <summary>
    /// View pager whose swiping can be switched off, as while an advert is shown.
    /// </summary>
    public class LcsViewPager : ViewPager
    {
        public LcsViewPager(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            SwipeEnabled = true;
        }

        public bool SwipeEnabled { get; set; }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return SwipeEnabled && base.OnInterceptTouchEvent(ev);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return SwipeEnabled && base.OnTouchEvent(e);
        }
    }
}
