/*
 * Scroll view variant for remote images. It supplies the ApiImageScroll layout to the base class,
 * and for any image view it is given it sets or clears the MvvmCross image URL from the image's
 * Href.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using DradaTra.LoveCleanStreets.Droid;
using DradaTra.LoveCleanStreets.Droid.Controls;
using DradaTra.Mobile.Core.DataModels.Report;
using MvvmCross.Binding.Droid.Views;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    [Register("dradatra.lovecleanstreets.droid.controls.ApiImageScrollView")]
    public class ApiImageScrollView : ImageScrollView<ApiImage>
    {
        public ApiImageScrollView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {

        }

        protected override View CreateViews()
        {
            var inflator = (LayoutInflater)Application.Context.GetSystemService(Context.LayoutInflaterService);
            return inflator.Inflate(Resource.Layout.ApiImageScroll, null);
        }

        /// <summary>
        /// The cast requires the given view to be an MvxImageView, or an InvalidCastException is
        /// thrown.
        /// </summary>
        protected override void SetImage(ImageView imageView, ApiImage image)
        {
            ((MvxImageView)imageView).ImageUrl = image.Href;
        }

        protected override void ClearImage(ImageView imageView)
        {
            ((MvxImageView)imageView).ImageUrl = null;
        }
    }
}
