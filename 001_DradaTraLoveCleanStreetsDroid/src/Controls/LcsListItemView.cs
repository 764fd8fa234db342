/*
 * Item view that takes its own layout parameters from its inflated content, so the template's size
 * settings apply when the item is added to its container.
 */
using Android.Content;
using Android.Views;
using MvvmCross.Binding.Droid.Views;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    public class LcsListItemView : MvxListItemView
    {
        public LcsListItemView(Context context, IMvxLayoutInflaterHolder layoutInflater, object dataContext, int templateId)
            : base(context, layoutInflater, dataContext, templateId)
        {
            LayoutParameters = Content.LayoutParameters;
        }
    }
}
