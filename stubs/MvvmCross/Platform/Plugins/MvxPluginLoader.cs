// Stand-in for the shared part of MvvmCross's plugin loaders: load once per IoC container.
using System;
using System.Linq;
using MvvmCross.Platform.IoC;

namespace MvvmCross.Platform.Plugins
{
    public abstract class MvxPluginLoader : IMvxPluginLoader
    {
        private IMvxIoCProvider _loadedInto;

        public void EnsureLoaded()
        {
            var ioc = Mvx.Provider;
            lock (this)
            {
                if (ReferenceEquals(_loadedInto, ioc))
                {
                    return;
                }
                _loadedInto = ioc;
            }
            Load();
        }

        protected abstract void Load();

        /// <summary>
        /// Loads the platform part "{pluginNamespace}.Droid.Plugin" if a loaded assembly holds it.
        /// </summary>
        protected static void LoadPlatformPlugin(string pluginNamespace)
        {
            var typeName = pluginNamespace + ".Droid.Plugin";
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(typeName, false))
                .FirstOrDefault(t => t != null && typeof(IMvxPlugin).IsAssignableFrom(t));
            if (type != null)
            {
                ((IMvxPlugin)Mvx.IocConstruct(type)).Load();
            }
        }
    }
}
