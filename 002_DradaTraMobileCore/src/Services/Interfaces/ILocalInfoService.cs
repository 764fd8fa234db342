using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.LocalInformation;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Service for handling the downloading of Local Info atom feeds which contain the setup of the local info categories and the actual data.
    /// </summary>
    public interface ILocalInfoService
    {
        /// <summary>
        /// Visible, Enabled and the show flags are all read-only, derived by the service.
        /// </summary>
        bool Visible { get; }
        bool Enabled { get; }
        IFeedCategories FeedCategories { get; }
        /// <summary>
        /// True while feed data is being downloaded.
        /// </summary>
        bool DataLoadInProgress { get; }
        bool ShowFeeds { get; }
        bool ShowFeedsInformation { get; }
        string FeedsInformation { get; }

        /// <summary>
        /// Load feed data identified by a URL.
        /// </summary>
        /// <param name="feedUrl">URI identifying the feed data on the network.</param>
        /// <returns>A feed object containing the data obtained from the network.</returns>
        Task<Feed> LoadFeed(string feedUrl);

        /// <summary>
        /// Loads the feed categories; afterwards FeedCategories holds the result.
        /// </summary>
        Task LoadFeedCategories();
    }
}
