/*
 * Has MvvmCross load the JsonLocalization plugin during app setup through the generic bootstrap
 * action base.
 */
using MvvmCross.Platform.Plugins;

namespace DradaTra.LoveCleanStreets.Droid.Bootstrap
{
    public class JsonLocalizationPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.JsonLocalization.PluginLoader>
    {
        public JsonLocalizationPluginBootstrap()
        {
        }
    }
}
