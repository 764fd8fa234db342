// Stand-in for MvvmCross's Json plugin loader: registers MvxJsonConverter as IMvxJsonConverter.
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Json
{
    public class PluginLoader : MvxPluginLoader
    {
        public static PluginLoader Instance { get; } = new PluginLoader();

        protected override void Load()
        {
            Mvx.RegisterSingleton<IMvxJsonConverter>(new MvxJsonConverter());
        }
    }
}
