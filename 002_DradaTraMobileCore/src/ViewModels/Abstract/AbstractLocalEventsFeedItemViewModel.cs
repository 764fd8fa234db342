/*
 * Base view model for the list, calendar and map feed screens. Init sets the title, marks the
 * model busy while the local info service loads the feed at the given href, then wraps each feed
 * item together with this view model in FeedItems. ShowFeedItemCommand opens FeedItemViewModel
 * with the item's title and description.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.LocalInformation;
using DradaTra.Mobile.Core.Services.Interfaces;

namespace DradaTra.Mobile.Core.ViewModels.Abstract
{
    /// <summary>
    /// A feed opened from the local information page (list, calendar or map): loads the feed by
    /// its href and opens an item in FeedItemViewModel.
    /// </summary>
    public abstract class AbstractLocalEventsFeedItemViewModel : BaseViewModel
    {
        private readonly ILocalInfoService _localInfoService;
        private string _title;
        /// <summary>
        /// Starts as an empty list so a bound view has something to show before Init completes.
        /// </summary>
        private IList<FeedItemWrapper> _feedItems = new List<FeedItemWrapper>(0);

        protected AbstractLocalEventsFeedItemViewModel(ILocalInfoService localInfoService)
        {
            _localInfoService = localInfoService;
        }

        public async Task Init(string title, string href)
        {
            Title = title;
            IsBusy = true;
            var feed = await _localInfoService.LoadFeed(href);
            // A null feed gives an empty list, so FeedItems is never null after loading.
            FeedItems = feed == null ? new List<FeedItemWrapper>(0) : feed.Items.Select(i => new FeedItemWrapper(i, this)).ToList();
            IsBusy = false;
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public IList<FeedItemWrapper> FeedItems
        {
            get { return _feedItems; }
            set
            {
                _feedItems = value;
                RaisePropertyChanged(() => FeedItems);
            }
        }

        public void ShowFeedItemCommand(FeedItem feedItem)
        {
            // MvvmCross matches these property names to the parameter names of FeedItemViewModel's
            // Init, so renaming either side breaks the navigation.
            ShowViewModel<FeedItemViewModel>(new { title = feedItem.Title, description = feedItem.Description });
        }
    }
}
