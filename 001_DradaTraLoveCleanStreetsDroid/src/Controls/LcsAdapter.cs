/*
 * MvvmCross adapter that wraps each item in an LcsListItemView, so bound item views take the
 * layout parameters of their own template.
 */
using Android.Content;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.Views;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    public class LcsAdapter : MvxAdapterWithChangedEvent
    {
        public LcsAdapter(Context context)
            : base(context)
        {
        }

        protected override IMvxListItemView CreateBindableView(object dataContext, int templateId)
        {
            return new LcsListItemView(this.Context, this.BindingContext.LayoutInflaterHolder, dataContext, templateId);
        }
    }
}
