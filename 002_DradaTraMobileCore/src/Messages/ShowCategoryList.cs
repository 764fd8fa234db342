/*
 * Messenger message whose Show flag tells subscribers whether to show or hide the category list.
 */
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Messages
{
    public class ShowCategoryList : MvxMessage
    {
        public bool Show { get; private set; }

        public ShowCategoryList(object sender, bool show)
            : base(sender)
        {
            Show = show;
        }
    }
}
