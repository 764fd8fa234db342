/*
 * Image button that keeps a checked flag and adds the checked drawable state while the flag is
 * set, so state-list drawables with a checked state follow it. Toggle flips the flag through the
 * same setter.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    public class CheckableImageButton : ImageButton, ICheckable
    {
        private static readonly int[] CHECKED_STATE_SET = { Android.Resource.Attribute.StateChecked };
 
        private bool _checked = false;

        public CheckableImageButton (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {

        }

        public CheckableImageButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {

        }
 
        public override int[] OnCreateDrawableState(int extraSpace)
        {
            // One extra slot is reserved so that the checked state fits when it is merged in
            // below.
            var dstate = base.OnCreateDrawableState(extraSpace + 1);
     
            if (Checked)
                View.MergeDrawableStates(dstate, CHECKED_STATE_SET);
     
            return dstate;
        }
     
        public bool Checked
        {
            get { return _checked; }
            set
            {
                // Skipping an unchanged value avoids a needless drawable refresh.
                if (_checked == value)
                    return;
     
                _checked = value;
                RefreshDrawableState();
            }
        }
     
        public void Toggle()
        {
            Checked = !Checked;
        }
    }
}
