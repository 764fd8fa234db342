/*
 * Shows categories of local information feeds kept by ILocalInfoService and opens a chosen feed.
 * The constructor copies the service's state into bindable properties through SetPageState. It
 * then subscribes on the main thread to LocalInfoUpdating and LocalInfoUpdated, and each message
 * runs SetPageState again. Start asks the service to load categories but does not read the result
 * itself. New data reaches the view only when SetPageState runs again. ShowFeed picks either a
 * detail screen or the web browser, depending on the feed's type.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq.Expressions;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.LocalInformation;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;


namespace DradaTra.Mobile.Core.ViewModels
{
    /// <summary>
    /// Pairs a feed item wrapper with an integer position; both are set once, in the constructor.
    /// </summary>
    public class FeedItemOrder
    {
        public FeedItemWrapper FeedItem
        {
            get;
            private set;
        }

        public int Order
        {
            get;
            private set;
        }

        public FeedItemOrder(FeedItemWrapper feedItem, int order)
        {
            FeedItem = feedItem;
            Order = order;
        }
    }

    public class LocalInfoViewModel : BaseViewModel
    {
        private readonly IWebBrowserService _webBrowserService;
        private readonly ILocalInfoService _localInfoService;

        /// <summary>
        /// The tokens are kept in fields because the MvvmCross messenger holds subscriptions weakly
        /// by default, so a subscription ends once its token is collected.
        /// </summary>
        private MvxSubscriptionToken _localInfoUpdatingToken;
        private MvxSubscriptionToken _localInfoUpdatedToken;

        private IList<FeedCategoryWrapper> _feedCategories;
        private bool _dataLoadInProgress;
        private bool _showFeeds;
        private bool _showFeedsInformation;
        private string _feedsInformation;
        private string _localInformationTitle;

        public LocalInfoViewModel(
            IMvxMessenger messenger,
            IWebBrowserService webBrowserService,
            ILocalInfoService localInfoService,
            IConfiguration configuration)
        {
            _webBrowserService = webBrowserService;
            _localInfoService = localInfoService;

            // The title comes from localized text once; the update messages do not change it.
            LocalInformationTitle = Language_MoreOnMyCity;

            // This runs before subscribing, so the view starts with whatever the service already
            // holds.
            SetPageState();

            _localInfoUpdatingToken = messenger.SubscribeOnMainThread<LocalInfoUpdating>(LoadInfoUpdating);
            _localInfoUpdatedToken = messenger.SubscribeOnMainThread<LocalInfoUpdated>(LocalInfoUpdated);
        }

        public override async void Start()
        {
            try
            {
                // Start overrides a void method, so it is async void; an exception from the load
                // is rethrown unchanged.
                await ReloadFeedsCommand();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public IList<FeedCategoryWrapper> FeedCategories
        {
            get { return _feedCategories; }
            set
            {
                _feedCategories = value;
                RaisePropertyChanged(() => FeedCategories);
                // LastUpdated reads the service's categories, so it is announced again each time
                // the list is replaced.
                RaisePropertyChanged(() => LastUpdated);
            }
        }

        public bool DataLoadInProgress
        {
            get { return _dataLoadInProgress; }
            set
            {
                _dataLoadInProgress = value;
                RaisePropertyChanged(() => DataLoadInProgress);
            }
        }

        public bool ShowFeeds
        {
            get { return _showFeeds; }
            set
            {
                _showFeeds = value;
                RaisePropertyChanged(() => ShowFeeds);
            }
        }

        public bool ShowFeedsInformation
        {
            get { return _showFeedsInformation; }
            set
            {
                _showFeedsInformation = value;
                RaisePropertyChanged(() => ShowFeedsInformation);
            }
        }

        public string FeedsInformation
        {
            get { return _feedsInformation; }
            set
            {
                _feedsInformation = value;
                RaisePropertyChanged(() => FeedsInformation);
            }
        }

        public string LocalInformationTitle
        {
            get { return _localInformationTitle; }
            set
            {
                _localInformationTitle = value;
                RaisePropertyChanged(() => LocalInformationTitle);
            }
        }

        public DateTime LastUpdated
        {
            get { return _localInfoService.FeedCategories.CreatedAt; }
        }

        public void ShowFeed(Feed feed)
        {
            // List, Calendar and Map feeds open their screens with the feed's title and href as
            // navigation parameters. Promotional and External feeds open their first item in the
            // browser. Any other type does nothing, since there is no default branch.
            switch (feed.Type)
            {
                case EFeedType.List:
                    ShowViewModel<LocalInfoListViewModel>(new {title = feed.Title, href = feed.Href});
                    break;
                case EFeedType.Calendar:
                    ShowViewModel<LocalInfoCalendarViewModel>(new {title = feed.Title, href = feed.Href});
                    break;
                case EFeedType.Map:
                    ShowViewModel<LocalInfoMapViewModel>(new {title = feed.Title, href = feed.Href});
                    break;
                case EFeedType.Promotional:
                case EFeedType.External:
                    // If the feed has no items, FirstOrDefault gives null and no page is opened.
                    FeedItem feedItem = feed.Items.FirstOrDefault();
                    if (feedItem != null)
                        _webBrowserService.ShowWebPage(feedItem.Title, feedItem.Href);
                    break;
            }
        }

        private void SetFeedCategories(IFeedCategories feedCategories)
        {
            // The list is sized from Count() and filled with one wrapper per category, each given
            // this view model. A new list on each call makes the setter announce a change.
            var result =
                new List<FeedCategoryWrapper>(feedCategories.Count());
            result.AddRange(feedCategories.Select(fc => new FeedCategoryWrapper(fc, this)));
            FeedCategories = result;
        }

        private void LocalInfoUpdated(LocalInfoUpdated obj)
        {
            SetPageState();
        }

        private void LoadInfoUpdating(LocalInfoUpdating obj)
        {
            SetPageState();
        }

        private void SetPageState()
        {
            // The four flags are copied first and the categories rebuilt last; each assignment
            // raises its own change notice.
            DataLoadInProgress = _localInfoService.DataLoadInProgress;
            ShowFeeds = _localInfoService.ShowFeeds;
            ShowFeedsInformation = _localInfoService.ShowFeedsInformation;
            FeedsInformation = _localInfoService.FeedsInformation;
            SetFeedCategories(_localInfoService.FeedCategories);
        }

        public async Task ReloadFeedsCommand()
        {
            // Only the load is awaited here; the view updates only through the update messages
            // that call SetPageState.
            await _localInfoService.LoadFeedCategories();
        }
    }
}
