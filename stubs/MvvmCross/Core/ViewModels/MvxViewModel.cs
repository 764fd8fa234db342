// Stand-in for MvvmCross's IMvxViewModel and MvxViewModel. Init(...) is found by name by MvxViewModelLoader.
namespace MvvmCross.Core.ViewModels
{
    public interface IMvxViewModel
    {
        void Start();
    }

    public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        /// <summary>Called after Init, once the view model has its values.</summary>
        public virtual void Start()
        {
        }
    }
}
