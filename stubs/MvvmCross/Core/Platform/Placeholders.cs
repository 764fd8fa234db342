// Stand-in for the MvvmCross.Core.Platform and MvvmCross.Core.Navigation namespaces, which app files import
// without using any of their types; these internal markers only make the namespaces exist.
namespace MvvmCross.Core.Platform
{
    internal static class NamespaceMarker
    {
    }
}

namespace MvvmCross.Core.Navigation
{
    internal static class NamespaceMarker
    {
    }
}
