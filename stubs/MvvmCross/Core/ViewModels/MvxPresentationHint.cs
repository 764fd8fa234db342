// Stand-in for MvvmCross's MvxPresentationHint: the base of the hints handed to the view presenter.
namespace MvvmCross.Core.ViewModels
{
    public abstract class MvxPresentationHint
    {
    }
}
