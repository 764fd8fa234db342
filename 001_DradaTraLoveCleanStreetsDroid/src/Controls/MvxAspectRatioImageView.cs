using Android.Content;
using Android.Views;
using MvvmCross.Binding.Droid.Views;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    /// <summary>
    /// Fills the available width and derives height from the image; until the bound image has
    /// loaded, or when it has no intrinsic size, it measures as a plain image view.
    /// </summary>
    public class MvxAspectRatioImageView : MvxImageView
    {
        public MvxAspectRatioImageView(Android.Content.Context context) 
            : base(context)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (this.Drawable == null || this.Drawable.IntrinsicWidth <= 0)
            {
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
                return;
            }
            var width = MeasureSpec.GetSize(widthMeasureSpec);
            // Height follows the drawable's aspect ratio at full available width, e.g. width 600
            // with a 400x300 drawable gives 450.
            var height = width * this.Drawable.IntrinsicHeight / this.Drawable.IntrinsicWidth;
            SetMeasuredDimension(width, height);
        }
    }
}
