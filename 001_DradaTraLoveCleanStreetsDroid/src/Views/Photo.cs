/*
 * Runs the photo step of a report. Tapping a preview stores its index in the view model and asks
 * the view model to show that image; the result comes back as property changes. A new current
 * image is decoded and shown in a dialog. A request to show the video opens the video's file with
 * an app that handles ACTION_VIEW. The property-change handler is detached in OnDestroy.
 */
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using DradaTra.LoveCleanStreets.Droid.Controls;
using DradaTra.Mobile.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// The second step of a report: the pictures or video, their previews, and the one picture
    /// shown when its preview is tapped.
    /// </summary>
    [Activity(Label = "@string/application_name", Theme = "@style/Theme.App", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Photo : LcsActionBarActivity<PhotoViewModel>
    {
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            Title = ViewModel.Language_PageTitle;
            SetContentView(Resource.Layout.photo);

            FindViewById<LocalImageViewHeader>(Resource.Id.imgPreviews).ImageSelected += (s, e) =>
            {
                // The index is set first because ShowImageCommand is then called with no argument.
                ViewModel.SelectedImageIndex = e.Index;
                ViewModel.ShowImageCommand();
            };
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        protected override void OnDestroy()
        {
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            base.OnDestroy();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Checking HasCurrentImage keeps a change that clears the image from opening an empty
            // dialog.
            if (e.PropertyName == nameof(PhotoViewModel.CurrentImage) && ViewModel.HasCurrentImage)
            {
                var image = ViewModel.CurrentImage;
                var imageView = new AspectRatioImageView(this);
                // The whole byte array is decoded, from offset 0 to its full length.
                imageView.SetImageBitmap(BitmapFactory.DecodeByteArray(image, 0, image.Length));
                new AlertDialog.Builder(this).SetView(imageView).Show();
            }
            else if (e.PropertyName == nameof(PhotoViewModel.ShowVideo) && ViewModel.ShowVideo)
            {
                // Builds a file URI from the video's path and leaves the choice of player to the
                // system.
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.FromFile(new Java.IO.File(ViewModel.Video.FilePath))));
            }
        }
    }
}
