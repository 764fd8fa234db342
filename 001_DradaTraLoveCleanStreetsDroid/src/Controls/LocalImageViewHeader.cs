/*
 * Header strip for images held in memory as encoded bytes. It supplies the LocalImageHeader layout
 * to the base class, decodes each byte array into a bitmap to show it, and clears a preview by
 * removing its drawable. The Register name differs from the class name, so layouts use
 * LocalImageHeaderView.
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

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    [Register("dradatra.lovecleanstreets.droid.controls.LocalImageHeaderView")]
    public class LocalImageViewHeader : ImageHeaderView<LocalImagesWrapper, byte[]>
    {
        public LocalImageViewHeader(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {

        }

        protected override View CreateViews()
        {
            var inflator = (LayoutInflater)Application.Context.GetSystemService(Context.LayoutInflaterService);
            return inflator.Inflate(Resource.Layout.LocalImageHeader, null);
        }

        protected override void SetImage(ImageView imageView, byte[] image)
        {
            imageView.SetImageBitmap(BitmapFactory.DecodeByteArray(image, 0, image.Length));
        }

        protected override void ClearImage(ImageView imageView)
        {
            imageView.SetImageDrawable(null);
        }
    }
}
