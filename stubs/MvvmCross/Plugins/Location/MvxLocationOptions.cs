// Stand-in for MvvmCross's MvxLocationOptions and its enums (Location plugin).
using System;

namespace MvvmCross.Plugins.Location
{
    public enum MvxLocationAccuracy
    {
        Fine,
        Coarse
    }

    public enum MvxLocationTrackingMode
    {
        Foreground,
        Background
    }

    public class MvxLocationOptions
    {
        public MvxLocationAccuracy Accuracy { get; set; }

        public MvxLocationTrackingMode TrackingMode { get; set; }

        public TimeSpan TimeBetweenUpdates { get; set; }
    }
}
