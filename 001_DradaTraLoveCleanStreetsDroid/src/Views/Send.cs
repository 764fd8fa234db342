/*
 * Runs the send step of a report. After the view model is attached, it sets the title and layout
 * and routes a preview tap to ShowImageCommand with the tapped index. Whenever the current image
 * changes, the picture view shows it. The abandon button asks for confirmation first: only Yes
 * resets the report, and No just closes the dialog. The property-change handler is removed in
 * OnDestroy.
 */
using System.ComponentModel;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Widget;
using DradaTra.LoveCleanStreets.Droid.Controls;
using DradaTra.Mobile.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// The report checked before it goes: its errors and warnings (a tap resolves one), then send
    /// now, send later or abandon it.
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Send : LcsActionBarActivity<SendViewModel>
    {
        private ImageView _picture;

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            Title = ViewModel.Language_PageTitle;
            SetContentView(Resource.Layout.send);

            _picture = FindViewById<ImageView>(Resource.Id.imgPicture);
            // The tapped index is passed as the command's parameter rather than stored on the view
            // model first.
            FindViewById<LocalImageViewHeader>(Resource.Id.imageHeader).ImageSelected += (s, e) => ViewModel.ShowImageCommand.Execute(e.Index);
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            // The reset runs only from the positive button, so dismissing the dialog leaves the
            // report untouched.
            FindViewById<Button>(Resource.Id.btnAbandon).Click += (s, e) => new AlertDialog.Builder(this)
                .SetTitle(ViewModel.Language_AbortConfirmTitle)
                .SetMessage(ViewModel.Language_AbortConfirm)
                .SetPositiveButton(ViewModel.Language_Yes, (d, a) => ViewModel.ResetReportCommand())
                .SetNegativeButton(ViewModel.Language_No, (d, a) => { })
                .Show();
        }

        protected override void OnDestroy()
        {
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            base.OnDestroy();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SendViewModel.CurrentImage) && ViewModel.HasCurrentImage)
            {
                // The image is decoded again on each change. HasCurrentImage is checked first, so
                // decoding only happens when there is an image.
                _picture.SetImageBitmap(BitmapFactory.DecodeByteArray(ViewModel.CurrentImage, 0, ViewModel.CurrentImage.Length));
            }
        }
    }
}
