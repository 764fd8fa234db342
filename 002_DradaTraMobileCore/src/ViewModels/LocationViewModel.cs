/*
 * Lets the user pick a report's location on a map and lists nearby reports and assets for that
 * spot. The constructor reuses the progress report's coordinates when they are valid; otherwise
 * Start or GpsLocationCommand asks the location service for a fix, and SetGpsLocation grades each
 * fix by accuracy, requesting again until one is accurate enough or updates are stopped. Every
 * assignment to Location raises PropertyChanged, which the class's own handler sends to
 * LocationChanged to reload nearby reports and assets. Address search and Stop set StopLocation so
 * later fixes no longer move the pin. NextPageCommand stores a valid Location on the progress
 * report and moves on to the photo step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Infrastructure;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.ViewModels.Abstract;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.JsonLocalization;
using MvvmCross.Plugins.Messenger;
using Xamarin;

namespace DradaTra.Mobile.Core.ViewModels
{
    /// <summary>
    /// The view model passes itself to the nearby reports service and to each AssetWrapper as their
    /// selection target. SelectionCallback and SelectAsset are the methods that navigate away from
    /// it.
    /// </summary>
    public class LocationViewModel : BaseViewModel, IApiReportsSelection
    {
	    private readonly IMvxMessenger _messenger;
        private readonly IProgressReport _progressReport;
        private readonly INearbyReportsService _nearbyReportsService;
        private readonly ILocalAuthorityService _localAuthorityService;
        private readonly IConfiguration _configuration;
        private readonly IProfile _profile;
        private readonly IGeocoderService _geocoderService;
	    private readonly IAssetService _assetService;
        private readonly IMvxTextProviderBuilder _builder;
	    private readonly ILocationService _locationService;
	    private readonly ICategoryService _categoryService;
	    private readonly ILocationHelper _locationHelper;
        /// <summary>
        /// Most recent GPS fix of any accuracy. It is stored even while StopLocation blocks
        /// updates, so UseEstimatedLocation can still move the pin to it.
        /// </summary>
        private Location _lastLocation;
        private bool _isGettingLocation;
        private bool _locationServicesEnabled;
        private bool _showAddressSearch;
        private bool _stopLocation;
        private Location _location;
        private EGpsStatus _gpsStatus;
        private bool _useEstimatedLocation;
	    /// <summary>
	    /// Stays null until the first LocationChanged completes; the Assets getter returns an empty
	    /// list in the meantime.
	    /// </summary>
	    private IList<AssetWrapper> _assets;
	    public IMvxCommandCollection Commands { get; private set; }

		#region Strings

        /// <summary>
        /// Each text is looked up on every read, using the property's own name as the key, so
        /// renaming one of these properties changes which text it finds.
        /// </summary>
        public string Language_EnableLocationServices => TextSource.GetText(nameof(Language_EnableLocationServices));

		public string Language_DisableLocationServices => TextSource.GetText(nameof(Language_DisableLocationServices));

		public string Language_DisableNearByReports => TextSource.GetText(nameof(Language_DisableNearByReports));

		public string Language_EnableNearByReports => TextSource.GetText(nameof(Language_EnableNearByReports));

		public string Language_AreEnabled => TextSource.GetText(nameof(Language_AreEnabled));

		public string Language_AreDisabled => TextSource.GetText(nameof(Language_AreDisabled));
        
		public string Language_EnableArielMode => TextSource.GetText(nameof(Language_EnableArielMode));

		public string Language_EnabledMapMode => TextSource.GetText(nameof(Language_EnabledMapMode));

		public string Language_AppBar_Find => TextSource.GetText(nameof(Language_AppBar_Find));

		public string Language_AppBar_LocateMe => TextSource.GetText(nameof(Language_AppBar_LocateMe));

		public string Language_FindFailed => TextSource.GetText(nameof(Language_FindFailed));

		public string Language_LocationServicesNotEnabled => TextSource.GetText(nameof(Language_LocationServicesNotEnabled));

		public string Language_LookupFailed => TextSource.GetText(nameof(Language_LookupFailed));

		public string Language_NoAddressFound => TextSource.GetText(nameof(Language_NoAddressFound));

		public string Language_NearTo => TextSource.GetText(nameof(Language_NearTo));

		public string Language_NoNearbyReports => TextSource.GetText(nameof(Language_NoNearbyReports));

		public string Language_DragPin => TextSource.GetText(nameof(Language_DragPin));

		public string Language_DragPinSubtitle => TextSource.GetText(nameof(Language_DragPinSubtitle));

		public string Language_PinDrop => TextSource.GetText(nameof(Language_PinDrop));

		public string Language_PinDropUpdating => TextSource.GetText(nameof(Language_PinDropUpdating));

		public string Language_UnknownAddress => TextSource.GetText(nameof(Language_UnknownAddress));

		public string Language_BadReportLocation => TextSource.GetText(nameof(Language_BadReportLocation));

		#endregion

		public LocationViewModel(IMvxMessenger messenger, IProgressReport progressReport, IProfile profile, 
				ILocationService locationService, ILocationHelper locationHelper, INearbyReportsService nearbyReportsService,
			ILocalAuthorityService localAuthorityService, ICategoryService categoryService,
			IGeocoderService geocoderService, IAssetService assetService, IConfiguration configuration, 
			IMvxTextProviderBuilder builder)
		{
            _builder = builder;
            _messenger = messenger;
			_progressReport = progressReport;
            _nearbyReportsService = nearbyReportsService;
            _localAuthorityService = localAuthorityService;
			_configuration = configuration;
			_profile = profile;
            _geocoderService = geocoderService;
            _locationService = locationService;
	        _categoryService = categoryService;
	        _locationHelper = locationHelper;
	        _assetService = assetService;
			
			// StopLocation is set through its setter, but false leaves GpsStatus alone, so NotSet
			// from the line above holds.
			ShowAddressSearch = false;
			GpsStatus = EGpsStatus.NotSet;
			StopLocation = false;

            // The handler is attached before Location is assigned below, so a reused saved
            // location also triggers LocationChanged and its asset and nearby report loading.
            PropertyChanged += LocationViewModel_PropertyChanged;

			// A null progress report, a missing location or a bad location all mean Start must
			// fetch a GPS fix. Otherwise the report's own latitude and longitude are used.
			if (_progressReport?.Location?.IsBadLocation() ?? true)
			{
			    IsGettingLocation = true;
			}
            else
            {
                IsGettingLocation = false;
                Location = new Location(_progressReport.Latitude, _progressReport.Longitude);
            }

            // Built last, once every dependency and initial value is in place.
            Commands = new MvxCommandCollectionBuilder().BuildCollectionFor(this);
		}

		/// <summary>
		/// Because this is async void, the exception rethrown after reporting cannot be awaited or
		/// caught by the caller.
		/// </summary>
		public async override void Start()
		{
            try
            {
                LocationServicesEnabled = await _locationHelper.LocationServicesEnabled();

                if (IsGettingLocation)
                {
                    GpsStatus = EGpsStatus.Searching;

                    var loc = await _locationService.RequestLocation();

                    if (loc != null)
                        await SetGpsLocation(loc);
                    else
                    {
                        // When no fix arrives, a saved report falls back to its stored coordinates
                        // and a new report falls back to the configured default location.
                        if(_progressReport.IsFromASavedReport)
                            Location = new Location(_progressReport.Latitude, _progressReport.Longitude);
                        else
                            Location = _configuration.Location;

                        GpsStatus = EGpsStatus.NoGps;
                    }

                    // LocationChanged also clears this flag once its loading finishes.
                    IsGettingLocation = false;
                }
            }
            catch (Exception ex)
            {
                Insights.Report(ex, new Dictionary<string, string> {{"Location", "crash"}});
                throw;
            }
		}

		public void Stop()
        {
            StopLocation = true;
		}

        /// <summary>
        /// Location changes reload everything for the new spot. Toggling nearby reports either
        /// clears or fetches them for the current Location, then refreshes the list bindings.
        /// </summary>
        private async void LocationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
	    {
	        switch (e.PropertyName)
	        {
	            case nameof(Location):
	                await LocationChanged(Location);
	                break;
	            case nameof(NearbyReportsEnabled):
	                if (!_profile.NearbyReportsEnabled)
	                    _nearbyReportsService.ClearNearbyReports();
	                else
	                {
	                    // Before the first location is known there is nothing to search around, so
	                    // only the bindings are refreshed.
	                    if (Location != null)
	                        await _nearbyReportsService.GetNearByReports(Location.Latitude, Location.Longitude, this);
	                }
	                RaisePropertyChanged(() => ListEntries);
	                RaisePropertyChanged(() => ShowDetailsTable);
	                break;
	        }
	    }

        public async Task AddressSearchCommand(string address)
		{
            StopLocation = true;
            // StopLocation is set first so a GPS retry still in flight cannot overwrite the
            // searched address. The current Location, or the configured default before the first
            // fix, is passed along with the query.
            var near = Location ?? _configuration.Location;
            var fullLocationTask = _geocoderService.LookUpLocationAsync(address, _configuration.AuthorityId, near.Latitude, near.Longitude);
            await LookupLocationUpdate(fullLocationTask);
            
		}
        
        /// <summary>
        /// A null or bad location shows a message and keeps the user on this screen.
        /// </summary>
        public void NextPageCommand()
	    {
	        if (Location?.IsBadLocation() ?? true)
	        {
	            _messenger.Publish(new MessageBoxMessage(this, Language_BadReportLocation));
	            return;
	        }

	        _progressReport.Location = Location;
	        // A location-based report carries no asset, so any previously chosen asset id is
	        // cleared before moving to the photo step.
	        _progressReport.AssetId = null;
	        ShowViewModel<PhotoViewModel>();
        }

	    public bool IsGettingLocation
	    {
	        get { return _isGettingLocation; }
	        set
	        {
	            _isGettingLocation = value; 
                RaisePropertyChanged(() => IsGettingLocation);
	        }
	    }

        public bool LocationServicesEnabled
        {
            get { return _locationServicesEnabled; }
            set
            {
                _locationServicesEnabled = value;
                RaisePropertyChanged(() => LocationServicesEnabled);
            }
        }

        /// <summary>
        /// NearbyReports is already empty when the feature is off, so the explicit flag check only
        /// skips calling Any.
        /// </summary>
        public bool ShowDetailsTable => Location != null && (Assets.Any() || (NearbyReportsEnabled && NearbyReports.Any()));

	    public bool NearbyReportsEnabled
	    {
            // Stored in the profile, not in this view model. The setter's change notification
            // reaches the handler above, which fetches or clears reports.
            get { return _profile.NearbyReportsEnabled; }
	        set
	        {
	            _profile.NearbyReportsEnabled = value;
	            RaisePropertyChanged(() => ShowDetailsTable);
	            RaisePropertyChanged(() => NearbyReportsEnabled);
	        }
	    }

        public EMapMode MapMode
        {
            get { return _profile.MapMode; }
            set
            {
                _profile.MapMode = value;
                RaisePropertyChanged(() => MapMode);
            }
        }

        public bool ShowAddressSearch
        {
            get { return _showAddressSearch; }
            set
            {
                _showAddressSearch = value;
                RaisePropertyChanged(() => ShowAddressSearch);
            }
        }

        /// <summary>
        /// Raises no change notification. Setting it to true also resets GpsStatus to NotSet;
        /// setting it to false leaves the status as it is.
        /// </summary>
        public bool StopLocation {
            get { return _stopLocation; }
            set
            {
                _stopLocation = value;
                if(value)
                    GpsStatus = EGpsStatus.NotSet;
            }
        }

        public Location Location
        {
            get { return _location; }
            set
            {
                _location = value;
                RaisePropertyChanged(() => Location);
            }
        }

        public EGpsStatus GpsStatus
        {
            get { return _gpsStatus; }
            set
            {
                _gpsStatus = value;
                RaisePropertyChanged(() => GpsStatus);
            }
        }

        /// <summary>
        /// Setting this to true also makes the next fix reaching SetGpsLocation be dropped, which
        /// clears the flag and ends any retry chain.
        /// </summary>
        public bool UseEstimatedLocation
	    {
	        get { return _useEstimatedLocation; }
	        set
	        {
	            _useEstimatedLocation = value;
                // Moves the pin to the last fix received, which may be less accurate than required;
                // with none received yet the pin stays where it is.
                if (value && _lastLocation != null)
                    Location = _lastLocation;

                RaisePropertyChanged(() => UseEstimatedLocation);
	        }
	    }

	    /// <summary>
	    /// Builds a new list on every read, with nearby reports first and assets after, then sorts
	    /// it with ListEntryComparer relative to Location. Each entry's Order is rewritten 1, 2, 3,
	    /// … in sorted order, so the wrapped entries change on every read.
	    /// </summary>
	    public IList<IListEntryWrapper> ListEntries
	    {
	        get
	        {
	            if (Location == null)
	                return new List<IListEntryWrapper>(0);

	            var list = NearbyReports.Cast<IListEntryWrapper>().Concat(Assets.Cast<IListEntryWrapper>()).ToList();

	            if (list.Any())
	            {
	                var orderer = new ListEntryComparer(Location);
	                list.Sort(orderer);

	                for (var i = 0; i < list.Count; i++)
	                {
	                    list[i].ListEntry.Order = i + 1;
	                }
	            }
	                
	            return list;
	        }
	    }

        private IList<ApiReportWrapper> NearbyReports
        {
            get
            {
                return _profile.NearbyReportsEnabled ? _nearbyReportsService.NearbyReports : new List<ApiReportWrapper>();
            }
        }
        
        /// <summary>
        /// Never returns null, so callers can use Any and Cast without checks.
        /// </summary>
        private IList<AssetWrapper> Assets
        {
            get { return _assets ?? new List<AssetWrapper>(); }
            set { _assets = value; }
        }


        /// <summary>
        /// Ignored while a lookup is already running. It clears address search, estimated mode and
        /// StopLocation, so a new fix can move the pin again.
        /// </summary>
        public async Task GpsLocationCommand()
        {
            if (IsGettingLocation)
                return;

            IsGettingLocation = true;
            ShowAddressSearch = false;
            UseEstimatedLocation = false;
            StopLocation = false;

            GpsLocation loc = null;

            try
            {
                GpsStatus = EGpsStatus.Searching;
                loc = await _locationService.RequestLocation();

                // Unlike Start, a null fix or a failure here always falls back to the configured
                // location, even for a saved report.
                if (loc == null)
                {
                    GpsStatus = EGpsStatus.NoGps;
                    Location = _configuration.Location;
                    IsGettingLocation = false;
                    return;
                }


            }
            catch
            {
                GpsStatus = EGpsStatus.NoGps;
                Location = _configuration.Location;
                IsGettingLocation = false;
                return;
            }

            await SetGpsLocation(loc);
            IsGettingLocation = false;
        }

        /// <summary>
        /// Checks run in a fixed order: null fix, estimated mode, store as last fix, stop flag,
        /// then accuracy. For example, accuracy 10 gives Good and moves the pin. Accuracy 30 gives
        /// Fair and 80 gives Bad; both request another fix and recurse. When ShowGpsStatus is
        /// false, any accuracy is accepted at once.
        /// </summary>
        private async Task SetGpsLocation(GpsLocation location)
        {
            if (location == null)
                return;

            // The user has already accepted the estimate, so this fix is discarded and the flag
            // reset without going through its pin-moving branch.
            if (UseEstimatedLocation)
            {
                UseEstimatedLocation = false;
                return;
            }

            // Stored before the StopLocation check so that an estimate stays available after
            // updates are stopped.
            _lastLocation = location;

            if (StopLocation)
                return;

            if (!_configuration.ShowGpsStatus || location.LocationAccuracy <= 15)
            {
                GpsStatus = EGpsStatus.Good;
                Location = location;

                return;
            }

            if (location.LocationAccuracy <= 50)
                GpsStatus = EGpsStatus.Fair;
            else
                GpsStatus = EGpsStatus.Bad;

            // The chain ends only when a fix is accurate enough, a null comes back, StopLocation
            // is set, or UseEstimatedLocation is switched on.
            var retryLocation = await _locationService.RequestLocation();
            await SetGpsLocation(retryLocation);
        }

        private async Task LookupLocationUpdate(Task<FullLocation> fullLocationTask)
        {
            var fullLocation = await fullLocationTask;

            // When no address is found, Location stays where it was and only a message is shown.
            if (fullLocation == null)
            {
                _messenger.Publish(new MessageBoxMessage(this, Language_NoAddressFound));
                return;
            }

            // Marks the screen busy before Location changes; LocationChanged clears the flag after
            // its loading completes.
            IsGettingLocation = true;
            Location = fullLocation;
        }

        /// <summary>
        /// Runs on every Location change. Nearby reports are fetched only when enabled, while
        /// assets are always reloaded; ListEntries and ShowDetailsTable are then refreshed.
        /// </summary>
        private async Task LocationChanged(Location location)
	    {
            if (_profile.NearbyReportsEnabled)
                await _nearbyReportsService.GetNearByReports(location.Latitude, location.Longitude, this);

	        // The asset list is replaced, not merged, and each asset is wrapped with this view
	        // model as its selection target.
	        Assets = (await _assetService.GetAssets(location.Latitude, location.Longitude))
                .Select(a => new AssetWrapper(a, this)).ToList();
            RaisePropertyChanged(() => ListEntries);
            RaisePropertyChanged(() => ShowDetailsTable);
            IsGettingLocation = false;
	    }

        /// <summary>
        /// Opens a nearby report: the details screen is told it came from nearby reports.
        /// </summary>
        public void SelectionCallback(ApiReport nearbyReport)
        {
            // MvvmCross turns the anonymous object's property names into navigation parameters, so
            // these names must match what ReportInfoViewModel reads.
            ShowViewModel<ReportInfoViewModel>(new
            {
                reportId = nearbyReport.Id,
                pinNumber = nearbyReport.Pin,
                nearbyReport = true,
                publishedReport = false
            });
        }

        /// <summary>
        /// Opens the asset details screen, passing the id as a parameter named assetId.
        /// </summary>
        public void SelectAsset(int assetId)
	    {
	        ShowViewModel<AssetDetailsViewModel>(new
	        {
	            assetId
	        });
	    }
    }
}
