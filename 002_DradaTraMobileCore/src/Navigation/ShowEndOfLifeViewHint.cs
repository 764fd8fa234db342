/*
 * An MvvmCross presentation hint with no data of its own.
 */
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.Navigation
{
    public class ShowEndOfLifeViewHint : MvxPresentationHint
    {
        public ShowEndOfLifeViewHint() : base()
        {
        }
    }
}
