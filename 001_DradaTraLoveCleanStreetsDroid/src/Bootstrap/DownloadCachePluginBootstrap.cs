/*
 * Has MvvmCross load the DownloadCache plugin during app setup through its generic bootstrap
 * action base.
 */
using MvvmCross.Platform.Plugins;

namespace DradaTra.LoveCleanStreets.Droid.Bootstrap
{
    public class DownloadCachePluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.DownloadCache.PluginLoader>
    {
        public DownloadCachePluginBootstrap()
        {
        }
    }
}
