// Stand-in for MvvmCross's plugin contracts: IMvxPlugin (a platform part) and IMvxPluginLoader.
namespace MvvmCross.Platform.Plugins
{
    public interface IMvxPlugin
    {
        void Load();
    }

    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }
}
