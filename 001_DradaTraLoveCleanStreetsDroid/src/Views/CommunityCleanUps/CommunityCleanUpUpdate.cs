/*
 * Shows the screen for writing an update to a community clean-up and drives its progress dialogs
 * and prompts from the view model's Update.Status. OnCreate wires the views and subscribes to the
 * view model. When its Update object is replaced, the activity subscribes to that object's Image
 * and Status changes, and Status() reapplies the UI for the current state. Typed description text
 * reaches the model only through RemoveFocusFromTextbox, which runs on taps of the background, the
 * picture and the send action. Dialog buttons feed the email, retry and cancel choices back into
 * the view model's Update and commands.
 */
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using DradaTra.Mobile.Core;
using DradaTra.Mobile.Core.DataModels.CommunityCleanUps;
using DradaTra.Mobile.Core.ViewModels;

using static DradaTra.LoveCleanStreets.Droid.Helpers.Branding;
using DradaTra.LoveCleanStreets.Droid.Helpers.Cross;
using DradaTra.Mobile.Core.Utility;
using Android.Support.V7.App;
using AlertDialog = Android.App.AlertDialog;

namespace DradaTra.LoveCleanStreets.Droid.Views.CommunityCleanUps
{
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CommunityCleanUpUpdate : LcsActionBarActivity<CommunityCleanUpUpdateViewModel>
    {
        #region PRIVATE VARIABLES

        private ImageView _image;
        /// <summary>
        /// Holds the one open progress dialog; null means none is shown, and ToggleProgress keeps
        /// the two in step.
        /// </summary>
        private ProgressDialog _progress;
        /// <summary>
        /// Created fresh each time the missing-email prompt is built, and read by SaveEmail when
        /// Save is pressed.
        /// </summary>
        private EditText _email;
        private ScrollView _layoutRoot;

        private EditText _updateText;

        #endregion
        #region CONSTRUCTOR

        public CommunityCleanUpUpdate() : base(true) { }
        #endregion
        #region ACTIVITY METHODS

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.community_clean_up_update);

            Title = ViewModel.Language_PageTitle;

            _updateText = FindViewById<EditText>(Resource.Id.txtText);
            _layoutRoot = FindViewById<ScrollView>(Resource.Id.layoutRoot);

            // Tapping outside the text box commits the typed description and hides the keyboard.
            _layoutRoot.Click += (s, e) => RemoveFocusFromTextbox();

            _image = FindViewById<ImageView>(Resource.Id.imgPicture);
            // Committing first puts the description in the model before the picture command runs.
            _image.Click += (s, e) => { RemoveFocusFromTextbox(); ViewModel.TakePictureCommand.Execute(); };

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            // The loading dialog shows straight away and stays until a Status change moves the
            // screen out of Loading.
            SetLoading();
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a replaced Update object is handled here; its own property changes arrive
            // through Update_PropertyChanged, and Status() runs at once so the new object's state
            // shows without waiting for its next change.
            if (e.PropertyName == "Update")
            {
                ViewModel.Update.PropertyChanged += Update_PropertyChanged;

                Status();
            }
        }

        /// <summary>
        /// Opens at most one dialog: a show request while one is already open leaves it and its
        /// message unchanged, so going from Loading straight to Sending keeps the loading text. A
        /// hide with nothing open does nothing.
        /// </summary>
        private void ToggleProgress(bool show = false, string message = "")
        {
            if (show)
            {
                if (_progress == null)
                {
                    _progress = ProgressDialog.Show(this, message, "Please wait", true);
                }
            }
            else
            {
                if (_progress != null)
                {
                    _progress.Dismiss();
                    _progress = null;
                }
            }
        }

        private void Update_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Image")
            {
                var image = ViewModel.Update.Image;

                // A null or zero-length byte array falls back to the placeholder drawable instead
                // of being decoded.
                if (image != null && image.Any())
                {
                    _image.SetImageBitmap(BitmapFactory.DecodeByteArray(image, 0, image.Length));
                }
                else
                {
                    _image.SetImageResource(Resource.Drawable.no_image);
                }
            }
            else if (e.PropertyName == "Status")
            {
                Status();
            }
        }

        private void SetLoading()
        {
            _layoutRoot.Visibility = ViewStates.Visible;
            ToggleProgress(true, "Loading location...");
        }

        /// <summary>
        /// Maps each Update.Status to a visible root plus a progress state: Loading and Sending
        /// show a dialog, Ready and InProgress close it, and EnterEmail and TryAgain close it and
        /// then ask the user something. Other values change nothing.
        /// </summary>
        private void Status()
        {
            switch (ViewModel.Update.Status)
            {
                case UpdateStatus.Loading:
                    SetLoading();
                    break;

                case UpdateStatus.EnterEmail:
                    _layoutRoot.Visibility = ViewStates.Visible;
                    ToggleProgress();

                    AlertDialog.Builder builderEmail = new AlertDialog.Builder(this);
                    // The email prompt cannot be dismissed by back or outside taps, so the user
                    // must choose Save or Cancel.
                    builderEmail.SetCancelable(false);
                    builderEmail.SetTitle("No Email Specified");
                    builderEmail.SetMessage("Please specify a valid email to send an update");

                    _email = new EditText(this);
                    LinearLayout hold = new LinearLayout(this);
                    hold.SetPadding(20, 20, 20, 20);
                    hold.AddView(_email);
                    builderEmail.SetView(hold);

                    builderEmail.SetPositiveButton("Save", SaveEmail);
                    builderEmail.SetNegativeButton("Cancel", Cancel);

                    var dialog = builderEmail.Create();
                    // Resizes the dialog window so the keyboard does not cover the email box.
                    dialog.Window.SetSoftInputMode(SoftInput.AdjustResize);
                    dialog.Show();
                    break;

                case UpdateStatus.Ready:
                    _layoutRoot.Visibility = ViewStates.Visible;
                    ToggleProgress();
                    break;

                case UpdateStatus.InProgress:
                    _layoutRoot.Visibility = ViewStates.Visible;
                    ToggleProgress();
                    break;

                case UpdateStatus.Sending:
                    _layoutRoot.Visibility = ViewStates.Visible;
                    ToggleProgress(true, "Sending...");
                    break;

                case UpdateStatus.TryAgain:
                    _layoutRoot.Visibility = ViewStates.Visible;
                    ToggleProgress();

                    // Unlike the email prompt this one stays cancelable, so dismissing it runs
                    // neither Retry nor Cancel.
                    AlertDialog.Builder builderFailed = new AlertDialog.Builder(this);
                    builderFailed.SetTitle("Sending failed");
                    builderFailed.SetMessage("The update failed to send, do you want to try again?");

                    builderFailed.SetPositiveButton("Retry", Retry);
                    builderFailed.SetNegativeButton("No", Cancel);

                    builderFailed.Show();
                    break;
            }
        }

        private void SaveEmail(object sender, DialogClickEventArgs args)
        {
            ((AlertDialog)sender).Hide();

            // Setting Email on the Update is the only hand-off here; the view model reports the
            // outcome back through Status.
            ViewModel.Update.Email = _email.Text;
        }

        private void Retry(object sender, DialogClickEventArgs args)
        {
            ((AlertDialog)sender).Hide();

            ViewModel.PublishUpdateCommand.Execute();
        }

        private void Cancel(object sender, DialogClickEventArgs args)
        {
            ((AlertDialog)sender).Hide();

            ViewModel.CancelCommand.Execute();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.create_update, menu);

            return true;
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_send:
                    RemoveFocusFromTextbox();
                    // The description is committed before publishing so text still in a focused
                    // box is part of the update.
                    ViewModel.PublishUpdateCommand.Execute();
                    break;
                default:
                    return base.OnOptionsItemSelected(item);
            }
            return true;
        }

        private void RemoveFocusFromTextbox()
        {
            // Without focus there is nothing pending to commit, so the model's Description stays
            // as it was.
            if (_updateText.HasFocus)
            {
                ((InputMethodManager)GetSystemService(Context.InputMethodService)).HideSoftInputFromWindow(_updateText.WindowToken, 0);
                ViewModel.Update.Description = _updateText.Text;
            }
        }

        #endregion
    }
}
