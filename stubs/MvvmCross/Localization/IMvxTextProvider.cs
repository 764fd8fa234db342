// Stand-in for MvvmCross's IMvxTextProvider (texts by namespace, type and name).
namespace MvvmCross.Localization
{
    public interface IMvxTextProvider
    {
        string GetText(string namespaceKey, string typeKey, string name);
    }
}
