/*
 * Banner that shows GPS signal quality with an icon, a text and a button to fall back to an
 * estimated location. Setting GpsStatus redraws the banner and clears any earlier fallback choice.
 * Good-signal and GPS-disabled states, and pressing the button, start a single shared timer that
 * hides the banner after three seconds. The timer fires off the UI thread, so the hide is posted
 * through the application's current activity. While the configuration turns off ShowGpsStatus, the
 * banner stays gone whatever is set.
 */
using System;
using DradaTra.Mobile.Core;
using DradaTra.Mobile.Core.DataModels;
using MvvmCross.Platform;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.Threading;
using Android.Runtime;

namespace DradaTra.LoveCleanStreets.Droid.Controls
{
    [Register("dradatra.lovecleanstreets.droid.controls.GpsStatusView")]
    public class GpsStatusView : FrameLayout
    {
        private EGpsStatus _gpsStatus;
        private bool _useEstimatedLocation;
        /// <summary>
        /// Created on first use and reused afterwards; rescheduling it replaces any pending hide.
        /// </summary>
        private Timer _timer;
        private TextView _textView;
        private ImageView _image;
        private Button _button;

        private IConfiguration _configuration;

        public event EventHandler UseEstimatedLocationChanged;

        public GpsStatusView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            // Resolved before Setup, because Setup sets Visibility and the overridden property
            // reads this configuration.
            _configuration = Mvx.Resolve<IConfiguration>();

            Setup();
        }

        private void Setup()
        {
            var inflater = (LayoutInflater)Application.Context.GetSystemService(Context.LayoutInflaterService);
            var view = inflater.Inflate(Resource.Layout.GpsStatusView, null);

            _textView = view.FindViewById<TextView>(Resource.Id.textView);
            _image = view.FindViewById<ImageView>(Resource.Id.image);
            _button = view.FindViewById<Button>(Resource.Id.button);
            // Choosing the estimated location raises UseEstimatedLocationChanged, blocks a second
            // press, and hides the banner three seconds later.
            _button.Click += (s, e) =>
            {
                UseEstimatedLocation = true;
                _button.Enabled = false;
                HideAfter(3);
            };

            this.AddView(view);

            // Starts hidden until a status change makes it visible.
            this.Visibility = ViewStates.Gone;
        }

        public EGpsStatus GpsStatus
        {
            get { return _gpsStatus; }
            set
            {
                // Setting the same status again does nothing, so it neither resets the
                // estimated-location choice nor restarts the hide timer.
                if (_gpsStatus == value)
                {
                    return;
                }

                _gpsStatus = value;
                GpsStatusChanged();
            }
        }

        public override ViewStates Visibility
        {
            get
            {
                // The configuration check wins in both the getter and the setter, so callers
                // always read Gone while ShowGpsStatus is off.
                if (!_configuration.ShowGpsStatus)
                {
                    return ViewStates.Gone;
                }

                return base.Visibility;
            }
            set
            {
                if (!_configuration.ShowGpsStatus)
                {
                    base.Visibility = ViewStates.Gone;
                }
                else
                {
                    base.Visibility = value;
                }
            }
        }

        public bool UseEstimatedLocation
        {
            get { return _useEstimatedLocation; }
            // The event is raised on every set, even when the value is unchanged.
            set
            {
                _useEstimatedLocation = value;
                if (UseEstimatedLocationChanged != null)
                {
                    UseEstimatedLocationChanged(this, EventArgs.Empty);
                }
            }
        }

        private void GpsStatusChanged()
        {
            // Any new GPS status cancels an earlier choice to use the estimated location, and a
            // pending hide: only a good signal and a disabled GPS hide the banner again.
            UseEstimatedLocation = false;
            _timer?.Change(Timeout.Infinite, Timeout.Infinite);
            // Bad and Fair enable the fallback button, Good and NoGps hide after three seconds,
            // and NotSet hides at once.
            switch (GpsStatus)
            {
                case EGpsStatus.Bad:
                    _image.SetImageResource(Resource.Drawable.ic_assistive_signal_bad);
                    _textView.Text = "Searching...";
                    _button.Enabled = true;
                    this.Visibility = ViewStates.Visible;
                    break;
                case EGpsStatus.Fair:
                    _image.SetImageResource(Resource.Drawable.ic_assistive_signal_mid);
                    _textView.Text = "Searching...";
                    _button.Enabled = true;
                    this.Visibility = ViewStates.Visible;
                    break;
                case EGpsStatus.Good:
                    _image.SetImageResource(Resource.Drawable.ic_assistive_signal_good);
                    _textView.Text = "Good signal";
                    _button.Enabled = false;
                    this.Visibility = ViewStates.Visible;
                    HideAfter(3);
                    break;
                case EGpsStatus.Searching:
                    _image.SetImageResource(Resource.Drawable.ic_assistive_signal_static);
                    _textView.Text = "Searching...";
                    _button.Enabled = false;
                    this.Visibility = ViewStates.Visible;
                    break;
                case EGpsStatus.NoGps:
                    _image.SetImageResource(Resource.Drawable.ic_assistive_signal_disabled);
                    _textView.Text = "GPS disabled";
                    _button.Enabled = false;
                    this.Visibility = ViewStates.Visible;
                    HideAfter(3);
                    break;
                case EGpsStatus.NotSet:
                    this.Visibility = ViewStates.Gone;
                    break;
            }
        }

        private void HideAfter(int seconds)
        {
            if (_timer == null)
            {
                var callback = new TimerCallback(Hide);
                _timer = new Timer(callback);
            }

            // A period of Timeout.Infinite makes the timer fire once; 3 seconds becomes a due time
            // of 3000 ms.
            _timer.Change(seconds * 1000, Timeout.Infinite);
        }

        private void Hide(object state)
        {
            // Runs on a timer thread; with no current activity the hide is dropped and the banner
            // stays as it is.
            if(LcsApplication.Instance.CurrentActivity == null)
            {
                return;
            }

            LcsApplication.Instance.CurrentActivity.RunOnUiThread(() => this.Visibility = ViewStates.Gone);
        }
    }
}
