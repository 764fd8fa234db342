/*
 * Gets the categories for a location, and refreshes a full V1Category list that callers can only
 * read.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    public interface ICategoryService
    {
	    IList<V1Category> AllCategories { get; }

        Task<AuthorityCategories> GetCategories(Location location);

	    Task RefreshAllCategories();
    }
}
