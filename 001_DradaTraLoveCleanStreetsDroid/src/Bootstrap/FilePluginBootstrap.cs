/*
 * Has MvvmCross load the File plugin during app setup through the generic bootstrap action.
 */
using MvvmCross.Platform.Plugins;

namespace DradaTra.LoveCleanStreets.Droid.Bootstrap
{
    public class FilePluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.File.PluginLoader>
    {
        public FilePluginBootstrap()
        {
        }
    }
}
