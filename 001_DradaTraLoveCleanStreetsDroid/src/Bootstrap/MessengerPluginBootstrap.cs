/*
 * Has MvvmCross load the Messenger plugin during app setup through the generic bootstrap action.
 */
using MvvmCross.Platform.Plugins;

namespace DradaTra.LoveCleanStreets.Droid.Bootstrap
{
    public class MessengerPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Messenger.PluginLoader>
    {
        public MessengerPluginBootstrap()
        {
        }
    }
}
