using System;
using System.Collections.Generic;
using Android.Content;
using DradaTra.LoveCleanStreets.Droid.Implementation;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Navigation;
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.LoveCleanStreets.Droid
{
    /// <summary>
    /// Shows view-model requests as activities, or through the fragment host registered for the
    /// view model, and carries out the core's navigation hints.
    /// </summary>
    public class LcsPresenter : MvxAndroidViewPresenter, ICustomPresenter, IFragmentHost
    {
        private readonly Dictionary<Type, IFragmentHost> _fragmentHosts = new Dictionary<Type, IFragmentHost>();

        public void Register(Type viewModelType, IFragmentHost host)
        {
            _fragmentHosts[viewModelType] = host;
        }

        public override void Show(MvxViewModelRequest request)
        {
            IFragmentHost host;
            if (!_fragmentHosts.TryGetValue(request.ViewModelType, out host) || !host.Show(request))
            {
                base.Show(request);
            }
        }

        bool IFragmentHost.Show(MvxViewModelRequest request)
        {
            base.Show(request);
            return true;
        }

        public override void ChangePresentation(MvxPresentationHint hint)
        {
            if (hint is BackToPreviousView)
            {
                Activity?.Finish();
            }
            else if (hint is BackToWelcomeHint || hint is ResetBackStackHint)
            {
                if (hint is BackToWelcomeHint)
                {
                    // The report is over (sent, saved or abandoned): the next one starts blank. The
                    // category goes first, so the answers a send still reads are left as they are.
                    var report = Mvx.Resolve<IProgressReport>();
                    report.Category = null;
                    report.ResetReport();
                }
                BackTo(typeof(WelcomeViewModel));
                var advertProcess = (hint as IAdvertPresentationHint)?.AdvertProcess;
                var welcome = Activity as LcsActionBarActivity<WelcomeViewModel>;
                if (advertProcess.HasValue && welcome != null)
                {
                    welcome.ShowAdvert(advertProcess.Value);
                }
            }
            else if (hint is BackToDetailsView)
            {
                BackTo(typeof(DetailsViewModel));
                Mvx.Resolve<IMvxMessenger>().Publish(new ShowReportDetailMessage(this, ((BackToDetailsView)hint).ReportDetailToShow));
            }
            else if (hint is BackToLocationView)
            {
                BackTo(typeof(LocationViewModel));
            }
            else if (hint is BackToPhotoView)
            {
                BackTo(typeof(PhotoViewModel));
            }
            else if (hint is ShowEndOfLifeViewHint)
            {
                Show(new MvxViewModelRequest(typeof(EndOfLifeViewModel)));
            }
            else if (hint is WebBrowserRelayHint)
            {
                Show(new MvxViewModelRequest(typeof(WebPageViewModel), new Dictionary<string, object> { { "url", ((WebBrowserRelayHint)hint).Url } }));
            }
            else
            {
                base.ChangePresentation(hint);
            }
        }

        /// <summary>
        /// Brings the view model's screen back to the top, closing the screens above it.
        /// </summary>
        private void BackTo(Type viewModelType)
        {
            var intent = new Intent(Activity, Mvx.Resolve<IMvxAndroidViewsContainer>().GetViewType(viewModelType));
            intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            Activity.StartActivity(intent);
        }
    }
}
