// Stand-in for MvvmCross's PictureChooser plugin loader; its platform part (MvvmCross.Plugins.PictureChooser.Droid.Plugin) registers the services.
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.PictureChooser
{
    public class PluginLoader : MvxPluginLoader
    {
        public static PluginLoader Instance { get; } = new PluginLoader();

        protected override void Load()
        {
            LoadPlatformPlugin("MvvmCross.Plugins.PictureChooser");
        }
    }
}
