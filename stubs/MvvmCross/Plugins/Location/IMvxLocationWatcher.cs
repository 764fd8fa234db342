// Stand-in for MvvmCross's IMvxLocationWatcher (Location plugin; the app's FusedLocationWatcher implements it).
using System;

namespace MvvmCross.Plugins.Location
{
    public interface IMvxLocationWatcher
    {
        void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error);

        void Stop();

        bool Started { get; }

        MvxGeoLocation CurrentLocation { get; }

        MvxGeoLocation LastSeenLocation { get; }
    }
}
