// Stand-in for MvvmCross's ResourceLoader plugin loader; its platform part (MvvmCross.Plugins.ResourceLoader.Droid.Plugin) registers the services.
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.ResourceLoader
{
    public class PluginLoader : MvxPluginLoader
    {
        public static PluginLoader Instance { get; } = new PluginLoader();

        protected override void Load()
        {
            LoadPlatformPlugin("MvvmCross.Plugins.ResourceLoader");
        }
    }
}
