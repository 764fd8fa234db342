/*
 * One community clean-up event, built from a Category whose Id, Name and Description become the
 * event's id, title and date. The constructor fills those values, the image URL and an empty
 * bindable Updates list, and sets Loading to true. Initialize must then be called; it fetches the
 * category's reports and the event description at the same time, and clears Loading only when both
 * succeed. Every property raises change notifications, so views can bind to the object before
 * loading finishes.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.DataProviders;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.DataModels.CommunityCleanUps
{
    public class CommunityCleanUp : NotifyPropertyChanged
    {
        readonly IConfiguration _configuration;
        readonly IRestService _restService;

        const string _communityCleanUpUrl = "https://cleanups.reportapp.example/cleanup";

        public CommunityCleanUp(IConfiguration configuration, IRestService restService, Category category)
        {
            _configuration = configuration;
            _restService = restService;

            Id = category.Id;
            Title = category.Name;
            // The parse follows the current culture; a description that is not a date gives
            // DateTime.MinValue, as in the list.
            DateTime date;
            Date = DateTime.TryParse(category.Description, out date) ? date : DateTime.MinValue;
            Updates = new NotifyCollectionChanged<ApiReport>(this, () => Updates);
            // The image URL depends only on the authority and id, so it is set here without a
            // network call.
            ImageUrl = GenerateImageUrl(_configuration.LocalInfoAuthorityId, Id);

            // Stays true until Initialize sees both loads succeed; after a failed load it stays
            // true.
            Loading = true;
        }

        int _id;
        string _title;
        DateTime _date;
        string _imageUrl;
        string _description;
        bool _loading;

        internal async Task<bool> Initialize()
        {
            // force run both methods regardless of success of individual methods
            var results = await Task.WhenAll(LoadUpdates(), LoadDescription());

            if (results.All(s => s)) // only signal complete if all succeeded
            {
                Loading = false;
                return true;
            }
            else
            {
                return false;
            }
        }

        public int Id
        {
            get { return _id; }
            private set
            {
                _id = value;
                RaisePropertyChanged(() => Id);
            }
        }
        public string Title
        {
            get { return _title; }
            private set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }
        public DateTime Date
        {
            get { return _date; }
            private set
            {
                _date = value;
                RaisePropertyChanged(() => Date);
            }
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            private set
            {
                _imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);
            }
        }

        public string Description
        {
            get { return _description; }
            private set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        public bool Loading
        {
            get { return _loading; }
            private set
            {
                _loading = value;
                RaisePropertyChanged(() => Loading);
            }
        }

        public System.Collections.Generic.IList<ApiReport> Updates { get; private set; }

        /// <summary>
        /// Gets the reports filed under this category and puts them into Updates, newest
        /// DateTimeRecorded first. On failure Updates keeps what it held, and the method returns
        /// false.
        /// </summary>
        async Task<bool> LoadUpdates()
        {
            string categoryReportsUrl = Constants.CategoryReportsUrl(Id);
            var response = await _restService.Get<System.Collections.Generic.IList<ApiReport>>(categoryReportsUrl, false);
            if (response.Success)
            {
                ((NotifyCollectionChanged<ApiReport>)Updates).Replace(response.Content.OrderByDescending(r => r.DateTimeRecorded).ToList());
            }
            return response.Success;
        }

        /// <summary>
        /// Reads the description text from the clean-up service path for this authority and event;
        /// on failure Description is left unchanged.
        /// </summary>
        async Task<bool> LoadDescription()
        {
            string url = $"{_communityCleanUpUrl}/{_configuration.LocalInfoAuthorityId}/{Id}/description";
            var response = await _restService.Get<string>(url, true);
            if (response.Success)
            {
                Description = response.Content;
            }
            return response.Success;            
        }

        /// <summary>
        /// For authority 12 and category 34 this gives the clean-up base address followed by
        /// /12/34/image.
        /// </summary>
        public static string GenerateImageUrl(int authorityId, int categoryId)
        {
            return $"{_communityCleanUpUrl}/{authorityId}/{categoryId}/image";
        }
    }
    
}
