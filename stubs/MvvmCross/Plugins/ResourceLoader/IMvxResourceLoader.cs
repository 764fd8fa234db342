// Stand-in for MvvmCross's IMvxResourceLoader (ResourceLoader plugin; the platform part reads the app's assets).
namespace MvvmCross.Plugins.ResourceLoader
{
    public interface IMvxResourceLoader
    {
        bool ResourceExists(string resourcePath);

        string GetTextResource(string resourcePath);
    }
}
