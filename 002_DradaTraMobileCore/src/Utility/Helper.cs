using System.Collections.Generic;

namespace DradaTra.Mobile.Core.Utility
{
    public static class Helper
    {
        /// <summary>
        /// Makes dest hold a copy of each array in source, so the two lists share no buffers.
        /// </summary>
        public static void CopyListOfByteArrays(List<byte[]> source, List<byte[]> dest)
        {
            dest.Clear();
            foreach (var bytes in source)
            {
                dest.Add((byte[])bytes.Clone());
            }
        }
    }
}
