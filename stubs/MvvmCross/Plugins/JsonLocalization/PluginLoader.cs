// Stand-in for MvvmCross's JsonLocalization plugin loader: the registered builder's text provider serves IMvxTextProvider.
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.JsonLocalization
{
    public class PluginLoader : MvxPluginLoader
    {
        public static PluginLoader Instance { get; } = new PluginLoader();

        protected override void Load()
        {
            if (!Mvx.CanResolve<IMvxTextProvider>())
            {
                Mvx.RegisterSingleton<IMvxTextProvider>(() => Mvx.Resolve<IMvxTextProviderBuilder>().TextProvider);
            }
        }
    }
}
