/*
 * Base for a header that shows a video thumbnail and images in up to three previews. Setting
 * Wrapper or Video rebuilds the previews: the video comes first if there is one, then the
 * wrapper's images in order. The number of items decides how many previews are shown and what
 * layout weights they get. Subclasses supply the layout, which must hold the three preview ids
 * inside a LinearLayout, and decide how an image is shown or cleared. Clicking a preview raises
 * ImageSelected with its position, 0 to 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using DradaTra.LoveCleanStreets.Droid;
using DradaTra.LoveCleanStreets.Droid.Controls;
using DradaTra.Mobile.Core.DataModels.Report;
using MvvmCross.Binding.Droid.Views;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    public abstract class ImageHeaderView<TWrapper, TImage> : FrameLayout where TWrapper : ImagesWrapper<TImage>
    {
        private ImageView _previewOne;
        private ImageView _previewTwo;
        private ImageView _previewThree;

        private TWrapper _wrapper;
        private Video _video;

        public event EventHandler<SelectionEventArgs> ImageSelected;

        protected abstract View CreateViews();
        protected abstract void SetImage(ImageView imageView, TImage image);
        protected abstract void ClearImage(ImageView imageView);

        public TWrapper Wrapper
        {
            get { return _wrapper; }
            set
            {
                _wrapper = value;
                SetImages();
            }
        }

        public Video Video
        {
            get { return _video; }
            set
            {
                _video = value;
                SetImages();
            }
        }

        public ImageHeaderView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Setup();
        }

        private void Setup()
        {
            var view = CreateViews();

            _previewOne = view.FindViewById<ImageView>(Resource.Id.details_previewOne);
            // The index is the preview's position, so when a video is present index 0 is the video
            // and the image indexes are shifted by one.
            _previewOne.Click += (s, e) => { if (ImageSelected != null) { ImageSelected(this, new SelectionEventArgs(0)); } };

            _previewTwo = view.FindViewById<ImageView>(Resource.Id.details_previewTwo);
            _previewTwo.Click += (s, e) => { if (ImageSelected != null) { ImageSelected(this, new SelectionEventArgs(1)); } };

            _previewThree = view.FindViewById<ImageView>(Resource.Id.details_previewThree);
            _previewThree.Click += (s, e) => { if (ImageSelected != null) { ImageSelected(this, new SelectionEventArgs(2)); } };

            this.AddView(view);
        }

        private void SetImages()
        {
            // Wrapper must be non-null on every call, because its Images are read either here or
            // below; with nothing to show, the previews keep their earlier state.
            if(Video == null && !Wrapper.Images.Any())
            {
                return;
            }

            // One action per item fills a given preview, so a video thumbnail and subclass-shown
            // images go through the same placement code.
            var setupActions = new List<Action<ImageView>>();

            if(Video != null)
            {
                setupActions.Add(imageView =>
                {
                    // The thumbnail byte array is decoded into a new bitmap each time the action
                    // runs.
                    imageView.SetImageBitmap(BitmapFactory.DecodeByteArray(Video.Thumbnail, 0, Video.Thumbnail.Length));
                });
            }

            setupActions.AddRange(Wrapper.Images.Select(image => new Action<ImageView>(imageView =>
            {
                SetImage(imageView, image);
            })));

            // The weights add up to 3 in every case: 3 for one item, 1.5 each for two, 1 each for
            // three. Hidden previews get 0 and are cleared.
            if (setupActions.Count == 1)
            {
                _previewOne.Visibility = ViewStates.Visible;
                SetImageViewWeight(_previewOne, 3f);
                setupActions[0](_previewOne);

                _previewTwo.Visibility = ViewStates.Gone;
                SetImageViewWeight(_previewTwo, 0);
                ClearImage(_previewTwo);

                _previewThree.Visibility = ViewStates.Gone;
                SetImageViewWeight(_previewThree, 0);
                ClearImage(_previewThree);
            }
            else if (setupActions.Count == 2)
            {
                _previewOne.Visibility = ViewStates.Visible;
                SetImageViewWeight(_previewOne, 1.5f);
                setupActions[0](_previewOne);

                _previewTwo.Visibility = ViewStates.Visible;
                SetImageViewWeight(_previewTwo, 1.5f);
                setupActions[1](_previewTwo);

                _previewThree.Visibility = ViewStates.Gone;
                SetImageViewWeight(_previewThree, 0);
                ClearImage(_previewThree);
            }
            else if (setupActions.Count == 3)
            {
                _previewOne.Visibility = ViewStates.Visible;
                SetImageViewWeight(_previewOne, 1);
                setupActions[0](_previewOne);

                _previewTwo.Visibility = ViewStates.Visible;
                SetImageViewWeight(_previewTwo, 1);
                setupActions[1](_previewTwo);

                _previewThree.Visibility = ViewStates.Visible;
                SetImageViewWeight(_previewThree, 1);
                setupActions[2](_previewThree);
            }
        }

        /// <summary>
        /// The cast requires the preview's layout parameters to come from a LinearLayout parent.
        /// </summary>
        private void SetImageViewWeight(ImageView imageView,  float weight)
        {
            ((LinearLayout.LayoutParams)imageView.LayoutParameters).Weight = weight;
        }
    }
}
