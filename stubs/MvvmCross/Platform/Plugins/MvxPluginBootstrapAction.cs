// Stand-in for MvvmCross's plugin bootstrap action: Run() loads TLoader's plugin.
using System.Reflection;

namespace MvvmCross.Platform.Plugins
{
    /// <summary>
    /// What setup runs for each bootstrap class it finds in the app.
    /// </summary>
    public interface IMvxBootstrapAction
    {
        void Run();
    }

    public class MvxPluginBootstrapAction<TLoader> : IMvxBootstrapAction where TLoader : IMvxPluginLoader
    {
        public virtual void Run()
        {
            var instance = typeof(TLoader).GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
            ((IMvxPluginLoader)instance.GetValue(null)).EnsureLoaded();
        }
    }
}
