/*
 * Lifecycle hooks a view model receives: start, resume, pause and stop.
 */
namespace DradaTra.Mobile.Core.ViewModels.Abstract
{
    public interface ILifecycleViewModel
    {
        void OnStart();
        void OnResume();
        void OnPause();
        void OnStop();
    }
}
