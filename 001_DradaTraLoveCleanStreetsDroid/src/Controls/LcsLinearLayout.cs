/*
 * Bound linear layout built with an LcsAdapter, so its items are created as LcsListItemView. The
 * Register name lets layouts refer to it.
 */
using Android.Content;
using Android.Util;
using MvvmCross.Binding.Droid.Views;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    [Android.Runtime.Register("dradatra.lovecleanstreets.droid.controls.LcsLinearLayout")]
    public class LcsLinearLayout : MvxLinearLayout
    {
        public LcsLinearLayout(Context context, IAttributeSet attrs)
            : base(context, attrs, new LcsAdapter(context))
        {
        }
    }
}
