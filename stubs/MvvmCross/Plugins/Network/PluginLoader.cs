// Stand-in for MvvmCross's Network plugin loader; its platform part (MvvmCross.Plugins.Network.Droid.Plugin) registers the services.
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Network
{
    public class PluginLoader : MvxPluginLoader
    {
        public static PluginLoader Instance { get; } = new PluginLoader();

        protected override void Load()
        {
            LoadPlatformPlugin("MvvmCross.Plugins.Network");
        }
    }
}
