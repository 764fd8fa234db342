/*
 * Base for a scrolling image control. The constructor calls the subclass's CreateViews and adds
 * the returned view as its child. Subclasses also define how an image is set on an image view or
 * cleared from it.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    public abstract class ImageScrollView<T> : FrameLayout
    {
        protected abstract View CreateViews();
        protected abstract void SetImage(ImageView imageView, T image);
        protected abstract void ClearImage(ImageView imageView);

        public ImageScrollView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Setup();
        }

        private void Setup()
        {
            var view = CreateViews();

            var scrollView = view.FindViewById<ScrollView>(Resource.Id.imageScroll_scrollView);
            var imageView = view.FindViewById<ImageView>(Resource.Id.imageScroll_imageView);

            this.AddView(view);
        }
    }
}
