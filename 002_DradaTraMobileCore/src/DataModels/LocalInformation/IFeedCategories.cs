using System;
using System.Collections.Generic;

namespace DradaTra.Mobile.Core.DataModels.LocalInformation
{
    /// <summary>
    /// A read only collection if feed categories.
    /// </summary>
    public interface IFeedCategories : IEnumerable<FeedCategory>
    {
        /// <summary>
        /// The authority Id the local info was built for (null if the default authority was used).
        /// </summary>
        int? AuthorityId { get; }

        /// <summary>
        /// True if any of the feeds are enabled and have been loaded.
        /// </summary>
        bool AnyLoaded();

        /// <summary>
	    /// True if any of the feeds are enabled.
        /// </summary>
        bool AnyVisible();

        /// <summary>
        /// True if there is a feed with Type === promotion.
        /// </summary>
        bool AnyPromotion();

        /// <summary>
        /// The date and time for when the data was generated.
        /// </summary>
        DateTime CreatedAt { get; }

        /// <summary>
        /// Returns the currently active promotional feed, if there is one.
        /// </summary>
        Feed Promotion { get; }

        /// <summary>
        /// Enable and Disable identify a feed by its Guid, not its position in the list.
        /// </summary>
        void Enable(Guid feedId);

        void Disable(Guid feedId);
    }
}
