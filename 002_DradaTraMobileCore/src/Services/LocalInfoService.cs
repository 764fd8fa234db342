/*
 * Loads local information feed categories for the current authority and GPS fix, and keeps the
 * display flags and status text in step with them. LoadFeedCategories builds the request, replaces
 * FeedCategories through ParseFeeds, and ParseFeeds calls PublishUpdate. PublishUpdate recomputes
 * ShowFeeds, ShowFeedsInformation and FeedsInformation and announces the change over the
 * messenger. Feed on/off settings arrive as LocalInfoFeedSettingChanged messages, change the held
 * categories in place and republish, so readers should take FeedCategories from the
 * LocalInfoUpdated message or this service after each update.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.LocalInformation;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;

using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Services
{
    internal class LocalInfoService : ILocalInfoService
    {
        private readonly IMvxMessenger _messenger;
        private readonly IConfiguration _configuration;
        private readonly IProfile _profile;
        private readonly IRestService _restService;
		private readonly ILocationService _locationService;
        /// <summary>
        /// The token is kept in a field because the MvvmCross messenger holds subscribers weakly by
        /// default, and dropping the token would end the settings subscription.
        /// </summary>
        private MvxSubscriptionToken _localInfoFeedSettingChangedToken;

		private const string LocationUrl = "localinfo/feedcategories";

        /// <summary>
        /// Records whether the most recent request failed; PublishUpdate reads it to pick the error
        /// message over the other texts.
        /// </summary>
        private bool _inErroredState;

		public LocalInfoService(IMvxMessenger messenger, IConfiguration configuration, IProfile profile, IRestService restService, ILocationService locationService)
        {
            _messenger = messenger;
            _configuration = configuration;
            _profile = profile;
            _restService = restService;
			_locationService = locationService;
            FeedCategories = new FeedCategories();
            DataLoadInProgress = false;

            _inErroredState = false;

            _localInfoFeedSettingChangedToken = _messenger.Subscribe<LocalInfoFeedSettingChanged>(LocalInfoFeedSettingChanged);
        }

        public bool Visible
        {
            get
            {
                return _configuration.ShowLocalInfo;
            }
        }

        public bool Enabled
        {
            get
            {
                // True as soon as any category is held, whether or not any of its feeds are
                // currently enabled.
                return FeedCategories.Any();
            }
        }

        public IFeedCategories FeedCategories
        {
            get; private set;
        }

        public bool DataLoadInProgress
        {
            get; private set;
        }

        public bool ShowFeeds
        {
            get;
            private set;
        }

        public bool ShowFeedsInformation
        {
            get;
            private set;
        }

        public string FeedsInformation
        {
            get;
            private set;
        }

        public async Task LoadFeedCategories()
        {
            // With both local info and promotions turned off the method returns before touching
            // any flags, so nothing is published.
            if (!Visible && !_configuration.ShowPromotion)
                return;

            DataLoadInProgress = true;
            ShowFeeds = false;
            ShowFeedsInformation = false;
            FeedsInformation = string.Empty;            

			// The location request starts before the Updating message is published and is awaited
			// only later, so obtaining the fix overlaps with the UI reacting to that message.
			var locationRequest = _locationService.RequestLocation(); //pass location to feed api for categories
            
            _messenger.Publish(new LocalInfoUpdating(this));

            string url = null;

            var queryValues = new List<string>();

            // A url is built only if there is an authority id or a GPS fix. Without either, no
            // request is made and the load ends with the feeds already held.
            if (_configuration.LocalInfoAuthorityId > 0)
                queryValues.Add("authorityid=" + _configuration.LocalInfoAuthorityId);

		    // LocationService completes this task with null when location services are off or the
		    // watcher reports an error, which leaves the coordinates out of the query.
		    var gpsLocation = await locationRequest;
			if (gpsLocation != null)
			{
			    queryValues.Add("latitude=" + gpsLocation.Latitude);
			    queryValues.Add("longitude=" + gpsLocation.Longitude);
			    queryValues.Add("fallback=true");
			}

            // For example, authority 5 with a fix at 51.5, -0.1 gives
            // "localinfo/feedcategories?authorityid=5&latitude=51.5&longitude=-0.1&fallback=true".
            if (queryValues.Any())
                url = LocationUrl + "?" + string.Join("&", queryValues);

            if (!string.IsNullOrWhiteSpace(url))
            {
                var result = await _restService.Get<IList<FeedCategory>>(url, false);
                
                if (result.Success)
                {
                    _inErroredState = false;
                    ParseFeeds(result.Content);
                }
                else
                {
                    // A failed request replaces the held categories with an empty set, so feeds
                    // loaded earlier are cleared and the error message is shown.
                    _inErroredState = true;
                    ParseFeeds(new List<FeedCategory>(0));
                }
            }
            else
            {
                // With no URL the previously held categories are kept and only the flags and text
                // are republished.
                DataLoadInProgress = false;
                PublishUpdate();
            }
        }

        public async Task<Feed> LoadFeed(string feedUrl)
        {
            var result = await _restService.Get<Feed>(feedUrl, false);
            // Returns null for any unsuccessful request; the URL is used exactly as given.
            return result.Success ? result.Content : null;
        }

        /// <summary>
        /// Enables or disables the feed in the currently held categories, then republishes so the
        /// flags and message reflect the new choice.
        /// </summary>
        private void LocalInfoFeedSettingChanged(LocalInfoFeedSettingChanged message)
        {
            if (message.Setting.Enabled)
            {
                FeedCategories.Enable(message.Setting.FeedId);
            }
            else
            {
                FeedCategories.Disable(message.Setting.FeedId);
            }

            PublishUpdate();
        }

        private void ParseFeeds(IList<FeedCategory> feedCategories)
        {
            DataLoadInProgress = false;
            // The profile sees every feed from every category, flattened into a single list,
            // before the categories are wrapped and stored.
            _profile.FilterFeeds(feedCategories.SelectMany(fc => fc.Feeds).ToList());
            FeedCategories = new FeedCategories(feedCategories);
            PublishUpdate();
        }

        private void PublishUpdate()
        {
            // While a load is in progress both flags are false. Once it ends, exactly one of them
            // is true: ShowFeeds when any feed is visible, ShowFeedsInformation otherwise.
            ShowFeeds = !DataLoadInProgress && FeedCategories.AnyVisible();
            ShowFeedsInformation = !DataLoadInProgress && !ShowFeeds;

            // Only a matching condition overwrites FeedsInformation. If none matches, the earlier
            // text stays, which after LoadFeedCategories is the empty string it set.
            if (_inErroredState)
                FeedsInformation = "There was a problem loading the feeds, please try again.";
            else if (!FeedCategories.AnyLoaded())
                FeedsInformation = "There are no feeds available for the current Local Authority.";
            else if (!FeedCategories.AnyVisible())
                FeedsInformation = "There are no feeds to show, you can enable them within settings.";

            _messenger.Publish(new LocalInfoUpdated(this, FeedCategories));
        }
    }
}
