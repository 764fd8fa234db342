/*
 * Has MvvmCross load the ResourceLoader plugin during app setup through the generic bootstrap
 * action base.
 */
using MvvmCross.Platform.Plugins;

namespace DradaTra.LoveCleanStreets.Droid.Bootstrap
{
    public class ResourceLoaderPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.ResourceLoader.PluginLoader>
    {
        public ResourceLoaderPluginBootstrap()
        {
        }
    }
}
