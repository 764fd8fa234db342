using System.Collections.Generic;

namespace DradaTra.Mobile.Core.Utility
{
    /// <summary>
    /// An empty list that marks a failed load, told apart from an empty result by IsNull.
    /// </summary>
    public class NullList<T> : List<T>
    {
    }

    public static class NullListExtensions
    {
        public static bool IsNull<T>(this IList<T> list)
        {
            return list is NullList<T>;
        }
    }
}
