/*
 * Lets the user write and send an update for one community clean-up. Init reads the clean-up
 * stored under the navigation key, asks the factory for a new Update and watches that update's
 * Status. The commands and OnPicture all work on that Update, so they expect Init to have
 * succeeded. Any load problem shows a location-problem toast and returns to the previous view.
 * Sending is enabled only while the status is Ready or TryAgain, and a successful send also goes
 * back.
 */
using System;
using System.IO;
using DradaTra.Mobile.Core.DataModels.CommunityCleanUps;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Navigation;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class CommunityCleanUpUpdateViewModel : BaseViewModel
    {
        private readonly IMvxMessenger _messenger;
        private readonly ITransitionService _transitionService;
        private readonly IPhotoService _photoService;
        private readonly ICommunityCleanUpsFactory _communityCleanUpFactory;

        /// <summary>
        /// Async void: a failure to create the update is handled here like a missing update, since
        /// an exception would escape to the synchronisation context rather than to the caller.
        /// </summary>
        public async void Init(Guid key)
        {
            // This line is outside the try, but a null result still reaches the catch below,
            // because reading CommunityCleanUp.Id on it throws there.
            CommunityCleanUp = (CommunityCleanUp)_transitionService.Retrieve(key);

            try
            {
                Update = await _communityCleanUpFactory.CreateCommunityCleanUpUpdate(CommunityCleanUp.Id);

                if (Update == null)
                {
                    RedirectForProblem();
                    return;
                }
            }
            catch
            {
                RedirectForProblem();
                return;
            }

            // Subscribed only after a non-null update exists, because both failure paths return
            // before this line.
            Update.PropertyChanged += Update_PropertyChanged;
        }

        public CommunityCleanUpUpdateViewModel(
            IMvxMessenger messenger,
            ITransitionService transitionService,
            IPhotoService photoService,
            ICommunityCleanUpsFactory communityCleanUpFactory)
        {
            _messenger = messenger;
            _transitionService = transitionService;
            _photoService = photoService;
            _communityCleanUpFactory = communityCleanUpFactory;
        }

        private void RedirectForProblem()
        {
            _messenger.Publish(new ToastMessage(this, TextSource.GetText("Language_LocationProblem")));
            ChangePresentation(new BackToPreviousView());
        }

        private void Update_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // PublishUpdateCommand builds a new command on each read, so re-raising it makes
            // bindings fetch a command whose can-execute check sees the new status.
            if (e.PropertyName == nameof(Update.Status))
            {
                RaisePropertyChanged(() => PublishUpdateCommand);
            }
        }

        public string Language_DescriptionPlaceHolder => TextSource.GetText("Language_DescriptionPlaceHolder");
        public string Language_Send => TextSource.GetText("Language_Send");

        private CommunityCleanUp _communityCleanUp;
        public CommunityCleanUp CommunityCleanUp
        {
            get { return _communityCleanUp; }
            private set
            {
                _communityCleanUp = value;
                RaisePropertyChanged(() => CommunityCleanUp);
            }
        }

        private Update _update;
        public Update Update
        {
            get { return _update; }
            set
            {
                _update = value;
                RaisePropertyChanged(() => Update);
            }
        }

        private void OnPicture(Stream stream)
        {
            // first copy picture to memory so we can get image array
            var ms = new MemoryStream();
            // CopyTo reads from the stream's current position to its end, so the byte array holds
            // only what remains after that position.
            stream.CopyTo(ms);

            Update.Image = ms.ToArray();
        }

        /// <summary>
        /// OnPicture is passed as the delegate that receives the picture stream.
        /// </summary>
        public MvxCommand TakePictureCommand => new MvxCommand(async () => await _photoService.TakePicture(OnPicture));

        public MvxCommand PublishUpdateCommand => new MvxCommand(
            async () => {
                // The view goes back only when Send reports true; on false the screen stays open.
                if(await Update.Send()) {
                    ChangePresentation(new BackToPreviousView());
                }
            },
            () => Update.Status == UpdateStatus.Ready || Update.Status == UpdateStatus.TryAgain
        );

        public MvxCommand CancelCommand => new MvxCommand(() => ChangePresentation(new BackToPreviousView()));
    }
}
