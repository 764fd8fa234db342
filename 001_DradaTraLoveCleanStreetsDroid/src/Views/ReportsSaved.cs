/*
 * Fragment tab for saved reports: it takes SavedReportsViewModel from the parent ReportsViewModel
 * and returns the view inflated through BindingInflate, adding no code of its own to it.
 */
using Android.OS;
using Android.Views;

using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;

using DradaTra.Mobile.Core.ViewModels;

using DradaTra.LoveCleanStreets.Droid.Implementation;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
	internal class ReportsSaved : LcsTabbedFragment<SavedReportsViewModel, ReportsViewModel>
	{
		public ReportsSaved (ReportsViewModel viewModel) : base()
		{
			MyViewModel = viewModel.SavedReportsViewModel;
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView (inflater, container, savedInstanceState);

			return this.BindingInflate (Resource.Layout.report_saved, null);
		}
	}
}
