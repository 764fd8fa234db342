/*
 * Holds the current list of community clean-up events for the configured authority as bindable
 * state. RefreshAsync sets Refreshing, fetches the authority's categories, and on success replaces
 * Events in place and stamps RefreshedAt; on failure it sets Errored and keeps the earlier Events
 * and timestamp. Views can watch Refreshing, Errored and RefreshedAt through property-change
 * notifications.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.DataProviders;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.DataModels.CommunityCleanUps
{
    class CommunityCleanUps : NotifyPropertyChanged, ICommunityCleanUps
    {
        readonly IConfiguration _configuration;
        readonly IRestService _restService;

        internal CommunityCleanUps(IConfiguration configuration, IRestService restService)
        {
            _configuration = configuration;
            _restService = restService;
            // A null RefreshedAt means no refresh has succeeded yet.
            _refreshedAt = null;
            Errored = false;
            Events = new NotifyCollectionChanged<Category>(this, () => Events);
        }

        DateTime? _refreshedAt;
        bool _refreshing;
        bool _errored;

        public DateTime? RefreshedAt
        {
            get { return _refreshedAt; }
            set
            {
                _refreshedAt = value;
                RaisePropertyChanged(() => RefreshedAt);
            }
        }


        public bool Refreshing
        {
            get { return _refreshing; }
            set
            {
                _refreshing = value;
                RaisePropertyChanged(() => Refreshing);
            }
        }

        public bool Errored
        {
            get { return _errored; }
            set
            {
                _errored = value;
                RaisePropertyChanged(() => Errored);
            }
        }

        public System.Collections.Generic.IList<Category> Events { get; private set; }

        public async Task RefreshAsync()
        {
            this.Refreshing = true;
            string categoriesUrl = Constants.BuildCategoriesV2Url_Retrieve(_configuration.LocalInfoAuthorityId.ToString(), null, false);
            var response = await _restService.Get<System.Collections.Generic.IList<Category>>(categoriesUrl, false);
            if (response.Success)
            {
                this.Errored = false;
                ((NotifyCollectionChanged<Category>)this.Events).Replace(response.Content);
                // Local device time, not UTC.
                this.RefreshedAt = DateTime.Now;
            }
            else
            {
                this.Errored = true;
            }
            this.Refreshing = false;
        }
    }
}
