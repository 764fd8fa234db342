/*
 * Adds the Android implementations to the shared tiered registration in RegisterIoc. Each
 * overridden tier first awaits the base tier, so the shared registrations of that tier exist
 * before the Android ones are added. Each Android service is then registered as a singleton of its
 * interface.
 */
using System.Threading.Tasks;
using DradaTra.LoveCleanStreets.Droid.Helpers;
using MvvmCross.Platform.IoC;
using DradaTra.Mobile.Core;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.Infrastructure;
using DradaTra.LoveCleanStreets.Droid.Implementation;
using DradaTra.LoveCleanStreets.Droid.Implementation.Video;
using DradaTra.Mobile.Core.Services;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Plugins.Location;
using DradaTra.LoveCleanStreets.Droid.Implementation.Storage;
using DradaTra.LoveCleanStreets.Droid.The_App;

namespace DradaTra.LoveCleanStreets.Droid
{
    class DroidRegisterIoc : RegisterIoc
    {
        public DroidRegisterIoc(IMvxIoCProvider ioc) : base(ioc)
        {
        }

        protected override async Task RegisterTierOne()
        {
            await base.RegisterTierOne();
            // The configuration is registered as the existing Branding.Configuration object rather
            // than built through ConstructSingletonAndRegister.
            _ioc.RegisterSingleton<IConfiguration>(Branding.Configuration);
            await ConstructSingletonAndRegister<IToastHandler, ToastHandler>();
            await ConstructSingletonAndRegister<IMessageBoxHandler, MessageBoxHandler>();
            await ConstructSingletonAndRegister<IDevice, Device>();
            await ConstructSingletonAndRegister<IImageRotator, ImageRotator>();
            await ConstructSingletonAndRegister<IStartupImage, DefaultStartupImageProcessor>();
            await ConstructSingletonAndRegister<IPhotoHelper, PhotoHelper>();
            // The fused location watcher fills the MvvmCross location plugin's IMvxLocationWatcher
            // interface, so code that uses the plugin gets this Android implementation.
            await ConstructSingletonAndRegister<IMvxLocationWatcher, FusedLocationWatcher>();
            await ConstructSingletonAndRegister<IVideoChooser, VideoChooser>();
            await ConstructSingletonAndRegister<IDatabaseLocation, DatabaseLocation>();
        }

        protected override async Task RegisterTierThree()
        {
            await base.RegisterTierThree();
            await ConstructSingletonAndRegister<ILocationHelper, LocationHelper>();
        }

        protected override async Task RegisterTierSix()
        {
            await base.RegisterTierSix();
            await ConstructSingletonAndRegister<IConfirmDeviceService, ConfirmDeviceService>();
        }

        protected override async Task RegisterTierEight()
        {
            await base.RegisterTierEight();
            await ConstructSingletonAndRegister<IPreviousDatabaseService, PreviousDatabaseService>();
        }
    }
}
