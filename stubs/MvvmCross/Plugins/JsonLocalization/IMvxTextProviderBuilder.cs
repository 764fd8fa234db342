// Stand-in for MvvmCross's IMvxTextProviderBuilder (JsonLocalization plugin).
using MvvmCross.Localization;

namespace MvvmCross.Plugins.JsonLocalization
{
    public interface IMvxTextProviderBuilder
    {
        IMvxTextProvider TextProvider { get; }

        /// <summary>Loads every resource file found in the given folder over the texts loaded before.</summary>
        void LoadResources(string whichLocalizationFolder);
    }
}
