/*
 * Has MvvmCross load the Network plugin during app setup through the generic bootstrap action.
 */
using MvvmCross.Platform.Plugins;

namespace DradaTra.LoveCleanStreets.Droid.Bootstrap
{
    public class NetworkPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Network.PluginLoader>
    {
        public NetworkPluginBootstrap()
        {
        }
    }
}
