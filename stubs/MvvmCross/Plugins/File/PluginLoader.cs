// Stand-in for MvvmCross's File plugin loader; its platform part (MvvmCross.Plugins.File.Droid.Plugin) registers the services.
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.File
{
    public class PluginLoader : MvxPluginLoader
    {
        public static PluginLoader Instance { get; } = new PluginLoader();

        protected override void Load()
        {
            LoadPlatformPlugin("MvvmCross.Plugins.File");
        }
    }
}
