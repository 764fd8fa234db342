/*
 * An MvvmCross presentation hint that carries no data of its own.
 */
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.Navigation
{
    public class ReportAssignedNavigationHint : MvxPresentationHint
    {
        public ReportAssignedNavigationHint() : base()
        {
        }
    }
}
