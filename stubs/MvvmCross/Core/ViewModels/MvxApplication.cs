// Stand-in for MvvmCross's IMvxApplication, MvxApplication, IMvxAppStart and MvxAppStart<TViewModel>.
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    /// <summary>Shows TViewModel; the hint is not used.</summary>
    public class MvxAppStart<TViewModel> : MvxNavigatingObject, IMvxAppStart where TViewModel : IMvxViewModel
    {
        public void Start(object hint = null)
        {
            ShowViewModel<TViewModel>();
        }
    }

    /// <summary>What the platform setup creates and initializes.</summary>
    public interface IMvxApplication
    {
        void Initialize();
    }

    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        /// <summary>Registers the start as the IMvxAppStart in IoC.</summary>
        protected void RegisterAppStart(IMvxAppStart appStart)
        {
            Mvx.RegisterSingleton(appStart);
        }
    }
}
