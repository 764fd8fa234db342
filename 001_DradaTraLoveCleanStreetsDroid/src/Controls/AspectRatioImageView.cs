/*
 * Sizes an image view so its drawable covers the parent's current area while keeping the
 * drawable's aspect ratio, much like a centre-crop: one side matches the parent and the other is
 * equal or larger. The size comes from the parent's laid-out Width and Height rather than from the
 * measure specs, and any failure falls back to normal measuring.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    public class AspectRatioImageView : ImageView
    {
        private int _width;
        private int _height;

        public AspectRatioImageView(Context context)
            : base(context)
        {

        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            try
            {
                // With no drawable there is no ratio to keep, so the view takes no space.
                if (this.Drawable == null)
                {
                    SetMeasuredDimension(0, 0);
                    return;
                }

                var parentWidth = ((View)this.Parent).Width;
                var parentHeight = ((View)this.Parent).Height;

                // Example: a 1000x600 parent and a 400x300 drawable give a height of 1000*300/400
                // = 750, which is at least 600, so the view measures 1000x750.
                if (parentWidth > parentHeight)
                {
                    _height = parentWidth * this.Drawable.IntrinsicHeight / this.Drawable.IntrinsicWidth;
                    if (_height < parentHeight)
                    {
                        _width = parentHeight * this.Drawable.IntrinsicWidth / this.Drawable.IntrinsicHeight;
                        _height = parentHeight;
                    }
                    else
                    {
                        _width = parentWidth;
                    }
                }
                else if (parentWidth < parentHeight)
                {
                    _width = parentHeight * this.Drawable.IntrinsicWidth / this.Drawable.IntrinsicHeight;
                    if (_width < parentWidth)
                    {
                        _width = parentWidth;
                        _height = parentWidth * this.Drawable.IntrinsicHeight / this.Drawable.IntrinsicWidth;
                    }
                    else
                    {
                        _height = parentHeight;
                    }
                }
                else
                {
                    // With a square parent the drawable's longer side overflows, so a tall
                    // drawable fills the width and a wide or square one fills the height.
                    if (this.Drawable.IntrinsicWidth < this.Drawable.IntrinsicHeight)
                    {
                        _width = parentWidth;
                        _height = parentWidth * this.Drawable.IntrinsicHeight / this.Drawable.IntrinsicWidth;
                    }
                    else
                    {
                        _width = parentHeight * this.Drawable.IntrinsicWidth / this.Drawable.IntrinsicHeight;
                        _height = parentHeight;
                    }
                }

                SetMeasuredDimension(_width, _height);
            }
            catch
            {
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            }
        }
    }
}
