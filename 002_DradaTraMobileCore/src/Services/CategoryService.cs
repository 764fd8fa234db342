/*
 * Fetches report categories from the REST backend. GetCategories builds a URL from the profile's
 * email and the given coordinates and returns the parsed AuthorityCategories, or null when the
 * request fails. RefreshAllCategories fetches the full V1Category list through the version-one
 * service and stores it in AllCategories, so that property holds whatever the most recent refresh
 * produced. The two Create helpers only build plain model objects from their arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.Services
{
    public class CategoryService : ICategoryService
    {
        private readonly IVerionOneApiRestService _v1RestService;
        private readonly IRestService _restService;
        private readonly IProfile _profile;

        /// <summary>
        /// Null until RefreshAllCategories has run; a failed refresh also sets it back to null,
        /// dropping any list loaded earlier.
        /// </summary>
        public IList<V1Category> AllCategories { get; private set; }
        
        public CategoryService(IVerionOneApiRestService v1RestService, IRestService restService, IProfile profile)
        {
            _v1RestService = v1RestService;
            _restService = restService;
            
            _profile = profile;
        }

        public async Task<AuthorityCategories> GetCategories(Location location)
        {
            // Reads _profile.PageProfile.Email and the location's coordinates, so a null location
            // or PageProfile throws before any request is sent.
            var url = Constants.BuildCategoriesV2Url_Retrieve(_profile.PageProfile.Email, location.Latitude, location.Longitude);

            var categoriesResult = await _restService.Get<AuthorityCategories>(url, false);

            return categoriesResult.Success ? categoriesResult.Content : null;
        }

        private Category CreateCategory(int id, string name, int order)
        {
            return new Category { Id = id, Name = name, Order = order };
        }

        private CategoryGroup CreateCategoryGroup(int id, string name, int order, int groupOrder)
        {
            return new CategoryGroup { GroupId = id, Name = name, Order = order, GroupOrder = groupOrder };
        }

        public async Task RefreshAllCategories()
        {
            var url = Constants.BuildCategoriesV2Url_Retrieve(string.Empty, string.Empty, true);

            // The version-one service must also implement IRestService, or this cast throws
            // InvalidCastException.
            var categoriesResult = await ((IRestService)_v1RestService).Get<IList<V1Category>>(url, false);

            AllCategories = categoriesResult.Success ? categoriesResult.Content : null;
        }
    }
}
