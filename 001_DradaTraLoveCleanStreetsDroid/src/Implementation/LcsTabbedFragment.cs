/*
 * Base fragment for tabbed pages that shows an advert each time its tab becomes visible, relying
 * on the hosting activity's advert display.
 */
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Core.ViewModels;

namespace DradaTra.LoveCleanStreets.Droid.Implementation
{
    public class LcsTabbedFragment<TFragmentViewModel, TActivityViewModel> : LcsFragment<TFragmentViewModel> where TFragmentViewModel : BaseViewModel, IMvxViewModel where TActivityViewModel : BaseViewModel, IMvxViewModel
    {
        public override bool UserVisibleHint
        {
            get
            {
                return base.UserVisibleHint;
            }
            set
            {
                // Track visibility of hint.
                base.UserVisibleHint = value;

                // Only a true hint triggers the advert. The work is queued to a pool thread and
                // then posted back to the UI thread, so the setter returns at once instead of
                // waiting through the advert's display delay.
                if (value)
                {
					// Show the advert then call out for the fragment to load 
					Task.Run(() => 
					{
						Activity.RunOnUiThread(async () => 
						{
							// The cast needs the host activity to be an LcsFragmentCompatActivity
							// of TActivityViewModel, or it throws. Passing this puts the advert
							// over the fragment's own view, uses the fragment's view model and
							// removes the advert afterwards.
							await ((LcsFragmentCompatActivity<TActivityViewModel>)Activity).ShowAdvert(this);
						});
					});
                }
               
            }
        }

        public LcsTabbedFragment() : base(true)
        {
        }
    }
}
