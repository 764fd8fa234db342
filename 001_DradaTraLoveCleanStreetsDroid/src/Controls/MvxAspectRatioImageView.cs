using Android.Content;
using Android.Views;
using MvvmCross.Binding.Droid.Views;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    /// <summary>
    /// Fills the available width and derives height from the image; a drawable must already be set
    /// before measuring.
    /// </summary>
    public class MvxAspectRatioImageView : MvxImageView
    {
        public MvxAspectRatioImageView(Android.Content.Context context) 
            : base(context)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var width = MeasureSpec.GetSize(widthMeasureSpec);
            // Height follows the drawable's aspect ratio at full available width, e.g. width 600
            // with a 400x300 drawable gives 450.
            var height = width * this.Drawable.IntrinsicHeight / this.Drawable.IntrinsicWidth;
            SetMeasuredDimension(width, height);
        }
    }
}
