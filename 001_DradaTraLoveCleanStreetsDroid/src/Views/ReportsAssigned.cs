/*
 * Shows the staff tab of assigned reports. The constructor takes the reports screen's view model
 * and uses its assigned-reports part as this fragment's own view model. The view then inflates
 * report_assigned with bindings.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using DradaTra.Mobile.Core.ViewModels;
using DradaTra.LoveCleanStreets.Droid.Implementation;

namespace DradaTra.LoveCleanStreets.Droid.Views
{
    /// <summary>
    /// The staff tab listing the reports assigned to the validated account.
    /// </summary>
    internal class ReportsAssigned : LcsTabbedFragment<AssignedReportsViewModel, ReportsViewModel>
    {
        public ReportsAssigned(ReportsViewModel viewModel) : base()
        {
            // Set in the constructor, so it is in place before OnCreateView binds the layout.
            MyViewModel = viewModel.AssignedReportsViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.report_assigned, null);
        }
    }
}
