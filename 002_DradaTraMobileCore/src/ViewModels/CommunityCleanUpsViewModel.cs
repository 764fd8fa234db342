/*
 * Lists the community clean-ups for the configured authority, with a status line. The constructor
 * gets the clean-up collection from the factory once. When the collection's Events or RefreshedAt
 * changes, Status is re-raised so the bound text is recomputed. Choosing an entry stores its
 * Category in the transition store and opens CommunityCleanUpViewModel with the returned key.
 */
using System.ComponentModel;
using System.Linq;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.CommunityCleanUps;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class CommunityCleanUpsViewModel : BaseViewModel
    {
        private readonly IConfiguration _configuration;
        private readonly ITransitionService _transitionService;
        private readonly ICommunityCleanUps _communityCleanUps;

        public CommunityCleanUpsViewModel(
            IConfiguration configuration,
            ITransitionService transitionService,
            ICommunityCleanUpsFactory communityCleanUpsFactory
        )
        {
            _configuration = configuration;
            _transitionService = transitionService;
            _communityCleanUps = communityCleanUpsFactory.CreateCommunityCleanUps();

            CommunityCleanUps.PropertyChanged += CommunityCleanUps_PropertyChanged;
            AuthorityId = _configuration.LocalInfoAuthorityId;
        }

        private void CommunityCleanUps_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Errored is not part of this check, so a change to Errored alone does not update
            // Status.
            if (e.PropertyName == nameof(CommunityCleanUps.Events) || e.PropertyName == nameof(CommunityCleanUps.RefreshedAt))
            {
                RaisePropertyChanged(() => Status);
            }
        }

        private int _authorityId;
        public int AuthorityId { get {  return _authorityId; }
                                 set {  _authorityId = value; RaisePropertyChanged(() => AuthorityId); } }

        public ICommunityCleanUps CommunityCleanUps { get { return _communityCleanUps;  } }

        /// <summary>
        /// A completed refresh takes precedence over Errored: refreshed with no events gives the
        /// no-clean-ups text, refreshed with events gives an empty string, and only an unrefreshed,
        /// errored collection gives the problem text.
        /// </summary>
        public string Status {
            get {
                if (CommunityCleanUps.RefreshedAt.HasValue)
                {
                    if (!CommunityCleanUps.Events.Any())
                    {
                        return TextSource.GetText("Language_StatusNoCleanUps");
                    }

                    return string.Empty;
                }

                if (CommunityCleanUps.Errored)
                {
                    return TextSource.GetText("Language_StatusProblemLoading");
                }

                return string.Empty;
            }
        }

        public MvxCommand<CommunityCleanUpWrapper> SelectCommunityCleanUpCommand => new MvxCommand<CommunityCleanUpWrapper>(wrapper => {
            // Only the Category is passed on; CommunityCleanUpViewModel.Init builds its clean-up
            // from it again through the factory.
            var key = _transitionService.Add(wrapper.Category);
            ShowViewModel<CommunityCleanUpViewModel>(new { key });
        });
    }
}
