// Stand-in for MvvmCross's IMvxReachability (Network plugin; the platform part implements it).
namespace MvvmCross.Plugins.Network.Reachability
{
    public interface IMvxReachability
    {
        bool IsHostReachable(string host);
    }
}
