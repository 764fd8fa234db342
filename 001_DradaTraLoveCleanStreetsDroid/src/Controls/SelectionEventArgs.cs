/*
 * Event data holding one integer index, which is fixed when the object is constructed.
 */
using System;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    public class SelectionEventArgs
        : EventArgs
    {
        public int Index
        {
            // The private setter means code outside this class can read Index but cannot change
            // it.
            get; private set;
        }
        public SelectionEventArgs(int index)
        {
            Index = index;
        }
    }
}
