using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using DradaTra.Mobile.Core;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Platform;

namespace DradaTra.LoveCleanStreets.Droid
{
    /// <summary>
    /// MvvmCross setup, found by its name: creates the core app, the trace and the presenter,
    /// registers the converters of both parts and, last, every service tier.
    /// </summary>
    public class Setup : MvxAndroidSetup
    {
        public Setup(Context applicationContext) : base(applicationContext)
        {
        }

        protected override IMvxApplication CreateApp()
        {
            return new App();
        }

        protected override IMvxTrace CreateDebugTrace()
        {
            return new DebugTrace();
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            return new LcsPresenter();
        }

        protected override IEnumerable<Assembly> ValueConverterAssemblies
        {
            get { return base.ValueConverterAssemblies.Concat(new[] { typeof(App).Assembly }); }
        }

        /// <summary>
        /// The plugins are loaded by now, so the services can be built; the start-up service, in
        /// the last tier, loads the app's state before the first screen shows.
        /// </summary>
        protected override void InitializeLastChance()
        {
            base.InitializeLastChance();
            new DroidRegisterIoc(Mvx.Resolve<IMvxIoCProvider>()).Register().GetAwaiter().GetResult();
        }
    }
}
