using System;

namespace DradaTra.LoveCleanStreets.Droid
{
    /// <summary>
    /// Marks a type the linker must keep; the converters and VideoChooser carry it.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
