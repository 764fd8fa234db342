/*
 * Has MvvmCross load the PictureChooser plugin during app setup through the generic bootstrap
 * action base.
 */
using MvvmCross.Platform.Plugins;

namespace DradaTra.LoveCleanStreets.Droid.Bootstrap
{
    public class PictureChooserPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.PictureChooser.PluginLoader>
    {
        public PictureChooserPluginBootstrap()
        {
        }
    }
}
