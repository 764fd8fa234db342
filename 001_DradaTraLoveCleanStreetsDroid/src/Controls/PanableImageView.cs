/*
 * Plain image view subclass with a single context-only constructor and no behaviour added to
 * ImageView.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    public class PanableImageView : ImageView
    {
        public PanableImageView(Context context)
            : base(context)
        {

        }
    }
}
