/*
 * Has MvvmCross load the Json plugin during app setup through the generic bootstrap action.
 */
using MvvmCross.Platform.Plugins;

namespace DradaTra.LoveCleanStreets.Droid.Bootstrap
{
    public class JsonPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Json.PluginLoader>
    {
        public JsonPluginBootstrap()
        {
        }
    }
}
