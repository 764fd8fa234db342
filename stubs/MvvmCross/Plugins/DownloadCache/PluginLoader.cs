// Stand-in for MvvmCross's DownloadCache plugin loader; its platform part (MvvmCross.Plugins.DownloadCache.Droid.Plugin) registers the services.
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.DownloadCache
{
    public class PluginLoader : MvxPluginLoader
    {
        public static PluginLoader Instance { get; } = new PluginLoader();

        protected override void Load()
        {
            LoadPlatformPlugin("MvvmCross.Plugins.DownloadCache");
        }
    }
}
