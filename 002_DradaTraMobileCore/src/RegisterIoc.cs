/*
 * Builds the app's shared services and registers them as singletons in ten tiers, which Register
 * runs in order. Each registration constructs the implementation through the IoC provider, so its
 * constructor dependencies must already be registered by an earlier call. The instance is then
 * registered and, if it implements IAsyncInitialize, its initialisation is awaited. Because every
 * step is awaited, a later service is constructed only after the earlier ones have finished
 * initialising. Each tier is virtual so a platform subclass can add registrations through _ioc;
 * tier eight registers nothing here.
 */
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.CommunityCleanUps;
using DradaTra.Mobile.Core.DataModels.Report;
using DatabaseConnectionFactory = DradaTra.Mobile.Core.DataModels.Storage.DatabaseConnectionFactory;
using IDatabaseConnectionFactory = DradaTra.Mobile.Core.DataModels.Storage.IDatabaseConnectionFactory;
using DradaTra.Mobile.Core.DataProviders;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.Services;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;
using MvvmCross.Platform.IoC;
using MvvmCross.Plugins.JsonLocalization;

namespace DradaTra.Mobile.Core
{
    /// <summary>
    /// Registers the shared services in tiers: each tier only needs what the tiers before it
    /// registered, and a platform adds its own services by overriding a tier after its base.
    /// </summary>
    public class RegisterIoc
    {
        /// <summary>
        /// Protected, so an overriding tier in a subclass can register on the same provider.
        /// </summary>
        protected readonly IMvxIoCProvider _ioc;

        public RegisterIoc(IMvxIoCProvider ioc)
        {
            _ioc = ioc;
        }

        /// <summary>
        /// Runs every tier in order; the start-up service, built last, loads the app's state.
        /// </summary>
        public async Task Register()
        {
            // The order matters: moving a tier earlier can make construction meet a dependency
            // that is not registered yet.
            await RegisterTierOne();
            await RegisterTierTwo();
            await RegisterTierThree();
            await RegisterTierFour();
            await RegisterTierFive();
            await RegisterTierSix();
            await RegisterTierSeven();
            await RegisterTierEight();
            await RegisterTierNine();
            await RegisterTierTen();
        }

        /// <summary>
        /// Services that need nothing else; the platform adds IConfiguration and its own services.
        /// </summary>
        protected virtual async Task RegisterTierOne()
        {
            // Lines within a tier also run one after another, so a later line may depend on an
            // earlier one in the same tier.
            await ConstructSingletonAndRegister<IMvxTextProviderBuilder, TextProviderBuilder>();
            await ConstructSingletonAndRegister<ISupportMessages, SupportMessages>();
            await ConstructSingletonAndRegister<IHttpClientFactory, HttpClientFactory>();
            await ConstructSingletonAndRegister<IDatabaseConnectionFactory, DatabaseConnectionFactory>();
            await ConstructSingletonAndRegister<ITransitionService, TransitionService>();
        }

        protected virtual async Task RegisterTierTwo()
        {
            await ConstructSingletonAndRegister<IProfile, Profile>();
            await ConstructSingletonAndRegister<IGlobal, Global>();
            await ConstructSingletonAndRegister<ILanguageService, LanguageService>();
            await ConstructSingletonAndRegister<IStorageService, StorageService>();
            await ConstructSingletonAndRegister<IPhotoService, PhotoService>();
        }

        protected virtual async Task RegisterTierThree()
        {
            await ConstructSingletonAndRegister<IReachabilityService, ReachabilityService>();
        }

        /// <summary>
        /// The location service needs the platform's location helper from tier three.
        /// </summary>
        protected virtual async Task RegisterTierFour()
        {
            await ConstructSingletonAndRegister<ILocationService, LocationService>();
            await ConstructSingletonAndRegister<ILcsHttpClient, LcsHttpClient>();
        }

        protected virtual async Task RegisterTierFive()
        {
            // Each call constructs its own instance, so these two interfaces get separate
            // singletons.
            await ConstructSingletonAndRegister<IRestService, RestService>();
            await ConstructSingletonAndRegister<IVerionOneApiRestService, VerionOneApiRestService>();
            await ConstructSingletonAndRegister<IGeocoder, Geocoder>();
            await ConstructSingletonAndRegister<IProfileData, ProfileData>();
        }

        protected virtual async Task RegisterTierSix()
        {
            await ConstructSingletonAndRegister<ICategoryService, CategoryService>();
            await ConstructSingletonAndRegister<IAddressService, AddressService>();
            await ConstructSingletonAndRegister<IGeocoderService, GeocoderService>();
            await ConstructSingletonAndRegister<ILocalAuthorityService, LocalAuthorityService>();
            await ConstructSingletonAndRegister<IBrandingService, BrandingService>();
            await ConstructSingletonAndRegister<IProfileService, ProfileService>();
            await ConstructSingletonAndRegister<IHelpTextService, HelpService>();
            await ConstructSingletonAndRegister<IWebBrowserService, WebBrowserService>();
            await ConstructSingletonAndRegister<IAdvertService, AdvertService>();
            await ConstructSingletonAndRegister<IAssetService, AssetService>();
            await ConstructSingletonAndRegister<ILocalInfoService, LocalInfoService>();
            await ConstructSingletonAndRegister<ICommunityCleanUpsFactory, CommunityCleanUpsFactory>();
        }

        protected virtual async Task RegisterTierSeven()
        {
            await ConstructSingletonAndRegister<IReportService, ReportService>();
            await ConstructSingletonAndRegister<IProgressReport, ProgressReport>();
            await ConstructSingletonAndRegister<INearbyReportsService, NearbyReportsService>();
            await ConstructSingletonAndRegister<IPublishedReportsService, PublishedReportsService>();
            await ConstructSingletonAndRegister<IAssignedReportsService, AssignedReportsService>();
            await ConstructSingletonAndRegister<ISubmitReportService, SubmitReportService>();
            await ConstructSingletonAndRegister<ISavedReportsService, SavedReportsService>();
        }

        /// <summary>
        /// Left to the platform: its previous-database service needs the tiers above.
        /// </summary>
        protected virtual Task RegisterTierEight()
        {
            // Completes at once, so Register moves straight on to tier nine unless a subclass
            // overrides this.
            return Task.CompletedTask;
        }

        protected virtual async Task RegisterTierNine()
        {
            await ConstructSingletonAndRegister<IStateService, StateService>();
        }

        protected virtual async Task RegisterTierTen()
        {
            await ConstructSingletonAndRegister<IStartupService, StartupService>();
        }

        /// <summary>
        /// Builds the implementation through constructor injection, registers it as the
        /// interface's singleton and, where it has one, awaits its initialisation.
        /// </summary>
        protected async Task ConstructSingletonAndRegister<TInterface, TImpl>()
            where TInterface : class
            where TImpl : class, TInterface
        {
            // Constructor parameters are resolved from what is already registered. A dependency
            // from a later tier is not available at this point.
            var instance = _ioc.IoCConstruct<TImpl>();
            // Registered before Initialize runs, so the instance can already be resolved under its
            // interface while it initialises.
            _ioc.RegisterSingleton<TInterface>(instance);
            // Services without IAsyncInitialize are registered and the method returns without
            // waiting.
            if (instance is IAsyncInitialize initialize)
            {
                // An exception from Initialize propagates through the awaits and stops Register,
                // leaving the later tiers unregistered.
                await initialize.Initialize();
            }
        }
    }
}
