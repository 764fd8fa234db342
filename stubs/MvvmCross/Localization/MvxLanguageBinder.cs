// Stand-in for MvvmCross's IMvxLanguageBinder and MvxLanguageBinder: one text set of the IMvxTextProvider in IoC.
using MvvmCross.Platform;

namespace MvvmCross.Localization
{
    public interface IMvxLanguageBinder
    {
        string GetText(string entryKey);
    }

    public class MvxLanguageBinder : IMvxLanguageBinder
    {
        private readonly string _namespaceName;
        private readonly string _typeName;

        public MvxLanguageBinder(string namespaceName, string typeName)
        {
            _namespaceName = namespaceName;
            _typeName = typeName;
        }

        public string GetText(string entryKey)
        {
            return Mvx.Resolve<IMvxTextProvider>().GetText(_namespaceName, _typeName, entryKey);
        }
    }
}
