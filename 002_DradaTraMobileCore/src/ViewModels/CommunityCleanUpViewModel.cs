/*
 * Shows one community clean-up, which the factory builds from a Category that the previous screen
 * stored under the navigation key. A missing category or a factory exception shows a
 * loading-problem toast and goes back. The displayed clean-up is re-initialized each time the
 * screen is shown again. AddUpdateCommand hands the clean-up to the update screen through the same
 * key-based transition store.
 */
using System;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using DradaTra.Mobile.Core.DataModels.CommunityCleanUps;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Navigation;
using DradaTra.Mobile.Core.Services.Interfaces;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class CommunityCleanUpViewModel : BaseViewModel
    {
        private readonly IMvxMessenger _messenger;
        private readonly ITransitionService _transitionService;
        private readonly ICommunityCleanUpsFactory _communityCleanUpsFactory;

        public async void Init(Guid key)
        {
            Category category = (Category)_transitionService.Retrieve(key);

            if (category == null)
            {
                RedirectForProblem();
                return;
            }

            try
            {
                var communityCleanUp = await _communityCleanUpsFactory.CreateCommunityCleanUp(category);

                if (communityCleanUp == null)
                {
                    RedirectForProblem();
                }

                CommunityCleanUp = communityCleanUp;
            }
            catch
            {
                RedirectForProblem();
            }
        }

        public CommunityCleanUpViewModel(
            IMvxMessenger messenger,
            ITransitionService transitionService,
            ICommunityCleanUpsFactory communityCleanUpsFactory)
        {
            _messenger = messenger;
            _transitionService = transitionService;
            _communityCleanUpsFactory = communityCleanUpsFactory;
        }

        private int _timesShown = 0;
        public async void Shown()
        {
            // Post-increment: the first call compares 0 and skips, since Init has just loaded the
            // clean-up; the second call compares 1 and calls Initialize, as does every later call.
            if(_timesShown++ > 0)
            {
                await CommunityCleanUp.Initialize();
            }
        }

        public string Language_AddAPhoto => TextSource.GetText("Language_AddAPhoto");

        private CommunityCleanUp _communityCleanUp;
        public CommunityCleanUp CommunityCleanUp { get { return _communityCleanUp; }
                                                   set { _communityCleanUp = value; RaisePropertyChanged(() => CommunityCleanUp); } }


        private void RedirectForProblem()
        {
            _messenger.Publish(new ToastMessage(this, TextSource.GetText("Language_ProblemLoading")));
            ChangePresentation(new BackToPreviousView());
        }

        public MvxCommand AddUpdateCommand => new MvxCommand(
            () => {
                // CommunityCleanUpUpdateViewModel.Init retrieves this object by the key and casts
                // it back to CommunityCleanUp; the anonymous member name key must match that Init
                // parameter.
                var key = _transitionService.Add(CommunityCleanUp);
                ShowViewModel<CommunityCleanUpUpdateViewModel>(new { key });
            }
        );
    }
}
