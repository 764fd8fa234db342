/*
 * Header strip for images held as remote references. The base class lays out up to three previews.
 * This subclass supplies the layout, and shows each image by handing its Href to an MvvmCross
 * image view, which loads it from that address.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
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
    [Register("dradatra.lovecleanstreets.droid.controls.ApiImageHeaderView")]
    public class ApiImageHeaderView : ImageHeaderView<ApiImagesWrapper, ApiImage>
    {
        public ApiImageHeaderView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {

        }

        protected override View CreateViews()
        {
            var inflator = (LayoutInflater)Application.Context.GetSystemService(Context.LayoutInflaterService);
            return inflator.Inflate(Resource.Layout.ApiImageHeader, null);
        }

        /// <summary>
        /// The cast requires every preview in the ApiImageHeader layout to be an MvxImageView, or
        /// an InvalidCastException is thrown.
        /// </summary>
        protected override void SetImage(ImageView imageView, ApiImage image)
        {
            ((MvxImageView) imageView).ImageUrl = image.Href;
        }

        protected override void ClearImage(ImageView imageView)
        {
            ((MvxImageView)imageView).ImageUrl = null;
        }
    }
}
