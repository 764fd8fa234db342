/*
 * Fragment tab listing published reports, taking its view model from the parent ReportsViewModel.
 * Three checkable buttons pick the time window. ShowNinetyDays chooses between a 7/30/90-day set
 * and a 1/7/30-day set, and only the pressed button stays checked. It follows PublishedReports
 * changes to toggle between the list and a no-reports label, and calls Setup on the view model at
 * each resume.
 */
using System;
using System.Linq;

using Android.OS;
using Android.Views;
using Android.Widget;

using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V4;

using DradaTra.Mobile.Core.ViewModels;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.LoveCleanStreets.Droid.Controls;
using DradaTra.LoveCleanStreets.Droid.Implementation;
using System.ComponentModel;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
	public class ReportsPublished : LcsTabbedFragment<PublishedReportsViewModel, ReportsViewModel>
	{
		private TextView _lblNoReports;
		private CheckableImageButton _btnSmall;
		private CheckableImageButton _btnMedium;
		private CheckableImageButton _btnLarge;
		private LinearLayout _llReports;

		public ReportsPublished (ReportsViewModel viewModel) : base()
		{
			MyViewModel = viewModel.PublishedReportsViewModel;
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView (inflater, container, savedInstanceState);

			View v = this.BindingInflate (Resource.Layout.report_published, null);

			// Subscribed on each view creation and removed in OnDestroyView, so a recreated view
			// does not leave a second handler on the view model.
			this.MyViewModel.PropertyChanged += this.MyViewModel_PropertyChanged;

			_lblNoReports = v.FindViewById<TextView> (Resource.Id.lblNoReports);
			_lblNoReports.Visibility = MyViewModel.PublishedReports.Count > 0 ? ViewStates.Gone : ViewStates.Visible;

			_btnSmall = v.FindViewById<CheckableImageButton> (Resource.Id.btnRecent);
			// Only the checked state is set here; NumberOfDays is not written until a button is
			// clicked.
			_btnSmall.Checked = true;
			// Images follow the same two sets as the click handlers: with ShowNinetyDays the
			// buttons read seven, thirty and ninety, otherwise recent, seven and thirty.
			_btnSmall.SetImageResource (MyViewModel.ShowNinetyDays ? Resource.Drawable.button_seven_light : Resource.Drawable.button_recent_light_tap);
			_btnSmall.Click += this.OnSmallClicked;

			_btnMedium = v.FindViewById<CheckableImageButton> (Resource.Id.btnThirtyDays);
			_btnMedium.SetImageResource (MyViewModel.ShowNinetyDays ? Resource.Drawable.button_thirty_light : Resource.Drawable.button_seven_light);
			_btnMedium.Click += this.OnMediumClicked;

			_btnLarge = v.FindViewById<CheckableImageButton> (Resource.Id.btnNinetyDays);
			_btnLarge.SetImageResource (MyViewModel.ShowNinetyDays ? Resource.Drawable.button_ninety_light : Resource.Drawable.button_thirty_light);
			_btnLarge.Click += this.OnLargeClicked;

			_llReports = v.FindViewById<LinearLayout> (Resource.Id.llReports);

			// Overrides the label visibility set above and also sets the list, using Any() on the
			// same collection.
			SetViewVisibility ();

			return v;
		}

		public override void OnDestroyView ()
		{
			this.MyViewModel.PropertyChanged -= this.MyViewModel_PropertyChanged;
			base.OnDestroyView ();
		}

		private void MyViewModel_PropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			// Only a change of the PublishedReports property itself is handled here.
			switch (e.PropertyName) {
			
			case "PublishedReports":
				SetViewVisibility ();
				break;
			}
		}

		private void SetViewVisibility() {
			
			if (MyViewModel.PublishedReports.Any ()) {
				_lblNoReports.Visibility = ViewStates.Gone;
				_llReports.Visibility = ViewStates.Visible;
			} else {
				_lblNoReports.Visibility = ViewStates.Visible;
				_llReports.Visibility = ViewStates.Gone;
			}
		}

		public override void OnResume ()
		{
			base.OnResume ();

			MyViewModel.Setup ();
		}

		private void OnSmallClicked(Object o, EventArgs e)
		{
			// Example: with ShowNinetyDays false the small button selects One day, with it true
			// Seven days.
			MyViewModel.NumberOfDays = MyViewModel.ShowNinetyDays ? ENumberOfDays.Seven : ENumberOfDays.One;

			_btnSmall.Checked = true;
			_btnMedium.Checked = false;
			_btnLarge.Checked = false;
		}

		private void OnMediumClicked(Object o, EventArgs e)
		{
			MyViewModel.NumberOfDays = MyViewModel.ShowNinetyDays ? ENumberOfDays.Thirty : ENumberOfDays.Seven;

			_btnSmall.Checked = false;
			_btnMedium.Checked = true;
			_btnLarge.Checked = false;
		}

		private void OnLargeClicked(Object o, EventArgs e)
		{
			MyViewModel.NumberOfDays = MyViewModel.ShowNinetyDays ? ENumberOfDays.Ninety : ENumberOfDays.Thirty;

			_btnSmall.Checked = false;
			_btnMedium.Checked = false;
			_btnLarge.Checked = true;
		}
	}
}
