using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core
{
    /// <summary>
    /// The portable application: the platform's setup registers the services (RegisterIoc), then
    /// this app's start shows the first screen.
    /// </summary>
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            RegisterAppStart(new AppStart());
        }
    }
}
