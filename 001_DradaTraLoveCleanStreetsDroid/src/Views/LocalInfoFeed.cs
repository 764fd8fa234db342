using DradaTra.Mobile.Core.ViewModels.Abstract;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// A local information feed's items, titled with the feed; an item opens its details.
    /// </summary>
    public abstract class LocalInfoFeed<T> : LcsActionBarActivity<T> where T : AbstractLocalEventsFeedItemViewModel
    {
        private readonly int _layout;

        protected LocalInfoFeed(int layout)
        {
            _layout = layout;
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            Title = ViewModel.Title;
            SetContentView(_layout);
        }
    }
}
