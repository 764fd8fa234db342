/*
 * Holds the report being filled in and keeps its derived state in step by listening to its own
 * PropertyChanged events. A new Location clears street-address data and reloads the authority's
 * categories. New AuthorityCategories drop a category that no longer applies and reset
 * ResolvedAddress. A new Category loads nearby addresses when one of its questions asks for a
 * street address. These reactions chain, for example Location to AuthorityCategories to Category.
 * ResetReport clears this state, optionally keeping the location.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.Services.Interfaces;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class ProgressReport : Report, IProgressReport, INotifyPropertyChanged
    {
        readonly ICategoryService _categoryService;
        readonly IGeocoderService _geocoderService;
        readonly IAddressService _addressService;

        bool _refreshingAuthorityCategories;
        AuthorityCategories _authorityCategories;
        AddressesWrapper _addresses;
        Location _location;

        public ProgressReport(ICategoryService categoryService, IGeocoderService geocoderService, IAddressService addressService)
        {
            _categoryService = categoryService;
            _geocoderService = geocoderService;
            _addressService = addressService;

            // Without this subscription, none of the chained resets and loads below would run.
            PropertyChanged += ProgressReport_PropertyChanged;
        }

        /// <summary>
        /// async void, so exceptions from the services are not returned to the caller; a slow
        /// address call that finishes after a later category or location change is dropped.
        /// </summary>
        async void ProgressReport_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When a category is picked - load addresses if needs be
            if (e.PropertyName == "Category")
            {
                // A missing category or question list clears any loaded addresses.
                if (Category != null && Category.Questions != null)
                {
                    var anyAddresses = Category.Questions.Any(q => q.Type == EQuestionType.MandatoryStreetAddress);

                    if (anyAddresses)
                    {
                        await LoadAddresses();
                    }
                    else
                    {
                        Addresses = null;
                    }
                }
                else
                {
                    Addresses = null;
                }
            }
            else if (e.PropertyName == "Location")
            {
                // If we have changed the location - remove any manual street addresses and reset the AuthorityCategories
                if (Category != null)
                {
                    // Loaded addresses belong to the old location, so they are dropped before new
                    // categories arrive.
                    Addresses = null;

                    // A category may have no question list, as in the Category branch.
                    foreach (var questionId in Category.Questions?.Where(q => q.Type == EQuestionType.MandatoryStreetAddress).Select(q => q.Id) ?? Enumerable.Empty<int>())
                    {
                        // Only the first answer for each street-address question is removed.
                        Answer itemToRemove = Answers.FirstOrDefault(a => a.QuestionId == questionId);

                        if (itemToRemove != null)
                        {
                            Answers.Remove(itemToRemove);
                        }
                    }
                }

                // Load authority categories
                if (Location == null)
                {
                    // Clearing this raises its own change, and the branch below then clears
                    // Category and ResolvedAddress.
                    AuthorityCategories = null;
                }
                else
                {
                    await RefreshAuthorityCategories();
                }
            }
            else if (e.PropertyName == "AuthorityCategories")
            {
                if (AuthorityCategories == null)
                {
                    // No authority information, so neither the category nor the address can stand.
                    Category = null;
                    ResolvedAddress = null;
                }
                else
                {
                    if (AuthorityCategories.Categories == null)
                    {
                        Category = null;
                    }
                    else
                    {
                        if (Category != null)
                        {
                            // Matches by Id, so a category object from an older list still counts
                            // as valid here.
                            if (AuthorityCategories.Categories.Any(c => c.Id == Category.Id))
                            {
                                // We have selected a category that still applies in this authority - load addresses if needs be
                                var anyAddresses = Category.Questions?.Any(q => q.Type == EQuestionType.MandatoryStreetAddress) == true;
                                if (anyAddresses)
                                {
                                    await LoadAddresses();
                                }
                            }
                            else
                            {
                                // We have selected a category that is no longer valid for this authority
                                Category = null;
                            }
                        }
                    }

                    // Then reset the resolved address
                    ResolvedAddress = AuthorityCategories.Location?.Address ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Set by callers. ResetReport clears it together with UnsentReportId.
        /// </summary>
        public bool IsFromASavedReport { get; set; }
        public Guid UnsentReportId { get; set; }

        /// <summary>
        /// Raises a change on each set, so bindings can follow a refresh in progress.
        /// </summary>
        public bool RefreshingAuthorityCategories
        {
            get
            {
                return _refreshingAuthorityCategories;
            }
            set
            {
                _refreshingAuthorityCategories = value;
                RaisePropertyChanged(() => RefreshingAuthorityCategories);
            }
        }

        public AuthorityCategories AuthorityCategories
        {
            get
            {
                return _authorityCategories;
            }
            // The private setter keeps changes inside this class. Each set reruns the
            // AuthorityCategories branch of the handler.
            private set
            {
                _authorityCategories = value;
                RaisePropertyChanged(() => AuthorityCategories);
            }
        }

        public AddressesWrapper Addresses
        {
            get
            {
                return _addresses;
            }
            set
            {
                _addresses = value;
                RaisePropertyChanged(() => Addresses);
            }
        }

        public Location Location
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
                // Coordinates are copied so that the service calls can use Latitude and Longitude.
                // A null location zeroes them.
                if (value == null)
                {
                    Latitude = 0;
                    Longitude = 0;
                }
                else
                {
                    Latitude = value.Latitude;
                    Longitude = value.Longitude;
                }

                // Raised after the coordinates are updated, so the handler and LoadAddresses read
                // the new values.
                RaisePropertyChanged(() => Location);
            }
        }

        public void ResetReport(bool keepLocation = false)
        {
            UnsentReportId = Guid.Empty;
            IsFromASavedReport = false;

            // Cleared before the location changes, so cleared even when the location is kept.
            Addresses = null;

            if (!keepLocation)
            {
                // Setting null raises Location, and the handler then sets AuthorityCategories to
                // null. The next line does the same directly, so it is cleared before Reset runs.
                Location = null;
                AuthorityCategories = null;
            }

            Reset(keepLocation);
        }

        public async Task RefreshAddresses(string postcode)
        {
            // A null or empty postcode falls back to searching by the report's current
            // coordinates.
            if (string.IsNullOrEmpty(postcode)) {
                Addresses = await _addressService.GetAddressesAsync(Latitude, Longitude);
            } else {
                Addresses = await _addressService.GetAddressesAsync(postcode);
            }
        }

        /// <summary>
        /// Loads the addresses around the report; a result for a category or location changed
        /// meanwhile is dropped.
        /// </summary>
        private async Task LoadAddresses()
        {
            // Category and Location are captured before the await, so the later check can tell
            // whether either was replaced meanwhile.
            var category = Category;
            var location = Location;
            var addresses = await _addressService.GetAddressesAsync(Latitude, Longitude);
            // Compares references, so reassigning an equal but different object also discards the
            // result.
            if (category == Category && location == Location)
            {
                Addresses = addresses;
            }
        }

        /// <summary>
        /// The flag goes back to false whether GetCategories returns or throws.
        /// </summary>
        public async Task RefreshAuthorityCategories()
        {
            // Load up the categories
            RefreshingAuthorityCategories = true;
            // Setting the property raises AuthorityCategories, which drives the category and
            // address checks in the handler.
            try
            {
                AuthorityCategories = await _categoryService.GetCategories(Location);
            }
            finally
            {
                RefreshingAuthorityCategories = false;
            }
        }
    }
}
