// Stand-in for MvvmCross's MvxAndroidSetup and MvxAndroidSetupSingleton: builds the IoC container, platform services, plugins, app, converters and presenter, once per process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.Plugins;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace MvvmCross.Droid.Platform
{
    public abstract class MvxAndroidSetup
    {
        protected MvxAndroidSetup(Context applicationContext)
        {
            ApplicationContext = applicationContext;
        }

        protected Context ApplicationContext { get; }

        /// <summary>The app assembly (the Setup subclass's) plus the core's, as the subclass adds.</summary>
        protected virtual IEnumerable<Assembly> ValueConverterAssemblies => new[] { GetType().Assembly };

        public virtual void Initialize()
        {
            // No plugin manager or binding builder is set up in this stub, unlike MvvmCross's
            // Android setup, which loads plugins and builds the binding engine during
            // initialization.
            var ioc = MvxSimpleIoCContainer.Initialize();
            ioc.RegisterSingleton(ioc);
            ioc.RegisterSingleton(CreateDebugTrace());
            ioc.RegisterSingleton<IMvxAndroidGlobals>(new MvxAndroidGlobals(ApplicationContext, GetType().Namespace, GetType().Assembly));
            ioc.RegisterSingleton<IMvxAndroidCurrentTopActivity>(MvxAndroidCurrentTopActivity.Instance);
            var dispatcher = new MvxAndroidViewDispatcher();
            ioc.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
            ioc.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
            ioc.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            ioc.RegisterSingleton(CreateViewsContainer());
            InitializeFirstChance();
            // An exception from a bootstrap action stops the whole setup here, while MvvmCross's
            // bootstrap runner catches it, logs a warning and goes on with the next action.
            foreach (var type in AppTypes().Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null).OrderBy(t => t.FullName))
            {
                ((IMvxBootstrapAction)Activator.CreateInstance(type)).Run();
            }
            var app = CreateApp();
            ioc.RegisterSingleton(app);
            app.Initialize();
            var converters = new MvxValueConverterRegistry();
            converters.Fill(ValueConverterAssemblies);
            ioc.RegisterSingleton(converters);
            ioc.RegisterSingleton(CreateViewPresenter());
            InitializeLastChance();
        }

        protected abstract IMvxApplication CreateApp();

        protected virtual IMvxTrace CreateDebugTrace() => new MvxDebugTrace();

        protected virtual IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter();

        protected virtual void InitializeFirstChance()
        {
        }

        protected virtual void InitializeLastChance()
        {
        }

        /// <summary>Each concrete activity deriving from MvxAppCompatActivity&lt;TViewModel&gt; shows TViewModel.</summary>
        private IMvxAndroidViewsContainer CreateViewsContainer()
        {
            var container = new MvxAndroidViewsContainer();
            foreach (var type in AppTypes().Where(t => typeof(Android.App.Activity).IsAssignableFrom(t)))
            {
                for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                {
                    // Only a generic base of MvxAppCompatActivity<T> links a view model to an
                    // activity here; MvvmCross's own lookup also matches by name, pairing a type
                    // ending in ViewModel with a view of the same stem ending in View.
                    if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(MvxAppCompatActivity<>))
                    {
                        container.Add(baseType.GetGenericArguments()[0], type);
                        break;
                    }
                }
            }
            return container;
        }

        private IEnumerable<Type> AppTypes()
        {
            Type[] types;
            try
            {
                types = GetType().Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            return types.Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters);
        }

        private sealed class MvxDebugTrace : IMvxTrace
        {
            public void Trace(MvxTraceLevel level, string tag, Func<string> message) => Trace(level, tag, message());

            public void Trace(MvxTraceLevel level, string tag, string message) => System.Diagnostics.Debug.WriteLine($"{tag}:{level}: {message}");

            public void Trace(MvxTraceLevel level, string tag, string message, params object[] args) => Trace(level, tag, string.Format(message, args));
        }
    }

    /// <summary>The one Setup of the process: the type named "Setup" in the loaded assemblies, built with its (Context) constructor.</summary>
    public sealed class MvxAndroidSetupSingleton
    {
        private static readonly object Gate = new object();
        private static MvxAndroidSetupSingleton _instance;

        private readonly MvxAndroidSetup _setup;
        private Task _initialization;

        private MvxAndroidSetupSingleton(MvxAndroidSetup setup)
        {
            _setup = setup;
        }

        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
        {
            lock (Gate)
            {
                if (_instance == null)
                {
                    var context = applicationContext.ApplicationContext ?? applicationContext;
                    var setupType = new[] { context.GetType().Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies())
                        .SelectMany(SafeTypes)
                        .FirstOrDefault(t => t.Name == "Setup" && !t.IsAbstract && typeof(MvxAndroidSetup).IsAssignableFrom(t))
                        ?? throw new InvalidOperationException("No class named Setup deriving from MvxAndroidSetup is loaded");
                    _instance = new MvxAndroidSetupSingleton((MvxAndroidSetup)Activator.CreateInstance(setupType, context));
                }
                return _instance;
            }
        }

        /// <summary>Runs the setup on this thread, or waits for a run already started.</summary>
        public void EnsureInitialized()
        {
            Start(false).GetAwaiter().GetResult();
        }

        /// <summary>Runs the setup on a background thread, then calls the splash screen's InitializationComplete on the main thread.</summary>
        public void InitializeFromSplashScreen(IMvxAndroidSplashScreenActivity splashScreen)
        {
            Start(true).ContinueWith(t => new Handler(Looper.MainLooper).Post(() =>
            {
                t.GetAwaiter().GetResult();
                splashScreen.InitializationComplete();
            }), TaskScheduler.Default);
        }

        private Task Start(bool background)
        {
            Task initialization;
            lock (Gate)
            {
                if (_initialization != null)
                {
                    return _initialization;
                }
                _initialization = initialization = new Task(_setup.Initialize);
            }
            if (background)
            {
                initialization.Start(TaskScheduler.Default);
            }
            else
            {
                // Without the Looper's context, awaits inside the setup cannot wait for a blocked main thread.
                var context = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(null);
                try
                {
                    initialization.RunSynchronously(TaskScheduler.Default);
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(context);
                }
            }
            return initialization;
        }

        private static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.IsDynamic ? Type.EmptyTypes : assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
