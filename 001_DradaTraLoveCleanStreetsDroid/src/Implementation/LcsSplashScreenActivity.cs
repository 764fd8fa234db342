using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Droid.Views;

namespace DradaTra.LoveCleanStreets.Droid.Implementation
{
	/// <summary>
	/// Custom implementation of the android splashscreen. 
	/// This allows us to implement additional functionality across multiple activities throughout the application.
	/// </summary>
	public abstract class LcsSplashScreenActivity : MvxSplashScreenActivity, ILcsActivity
	{
		#region Fields

		/// <summary>
		/// LcsApplication object.
		/// </summary>
		protected LcsApplication _lcsApplication;

		/// <summary>
		/// A queue for all the pending permission requests.
		/// </summary>
		private IList<RequestHelper> _requestHelpers;
		
		#endregion

		#region Constructors

		/// <summary>
		/// A derived constructor of a Android SplashScreen activity.
		/// </summary>
		/// <param name="resourceId">Resource ID to be inflated.</param>
		public LcsSplashScreenActivity(int resourceId = 0) : base(resourceId)
		{
			// The queue starts empty, so the first permission request is sent straight away.
			_requestHelpers = new List<RequestHelper>();
		}

		#endregion

		#region Override

		/// <summary>
		/// Maintain a reference to the current activity. Since we can "OnCreate" without raising the "OnResume" event.
		/// </summary>
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// The application class must be LcsApplication or this cast throws. It is stored here
			// because OnResume uses it.
			_lcsApplication = (LcsApplication)ApplicationContext;
		}

		/// <summary>
		/// Raised when the activity will start interacting with the user.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();

			// PushHandlerService reads this reference to choose between a dialog and a system
			// notification.
			_lcsApplication.CurrentActivity = this;
		}

		/// <summary>
		/// Raised when an activity is going into the background, but has not been killed. 
		/// We want to clear the reference in this case, since another activity may soon be in the foreground.
		/// </summary>
		protected override void OnPause()
		{
			// The reference is cleared before base.OnPause runs.
			clearReferences();

			base.OnPause();
		}

		/// <summary>
		/// Raised when the activity is finished.
		/// </summary>
		protected override void OnDestroy()
		{
			clearReferences();

			base.OnDestroy();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Clear the current activity reference. 
		/// This is called either when the application is paused or when it is destroyed.
		/// </summary>
		private void clearReferences()
		{
			// It is cleared only when this activity is still the registered one, so a reference
			// already set by another activity stays in place.
			Context currentActivity = _lcsApplication.CurrentContext;

			if (currentActivity != null && currentActivity.Equals(this))
				_lcsApplication.CurrentActivity = null;
		}

		/// <summary>
		/// Request Android permissions from the user using the API 23 permissions model with proper backward compatiblity.
		/// </summary>
		/// <param name="permissions">An array of permissions to request from the user.</param>
		/// <param name="requestCode">A request code to track which permissions gestures are associated with.</param>
		/// <returns>An array of permissions and their grant results.</returns>
		public Task<Permission[]> RequestPermissionsAsync(string[] permissions, int requestCode)
		{
			var taskCompletionSource = new TaskCompletionSource<Permission[]>();

			// Only one system request is active at a time. The first goes out immediately, later
			// ones wait, and SetResult starts the next.
			if (!_requestHelpers.Any())
			{
				_requestHelpers.Add(new RequestHelper(taskCompletionSource, permissions, requestCode)); // Add to queue
				RequestPermissions(permissions, requestCode); // Request permissions
			}
			else
			{
				_requestHelpers.Add(new RequestHelper(taskCompletionSource, permissions, requestCode)); // Add to queue
			}

			return taskCompletionSource.Task;
		}

		/// <summary>
		/// Sets tasks results from "RequestPermissions" that are associated with the corresponding request code.
		/// </summary>
		private void SetResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
			// Every queued entry with this request code gets the same results. ToList copies the
			// matches so entries can be removed while looping.
			foreach (var requestHelper in _requestHelpers.Where(r => r.RequestCode == requestCode).ToList())
			{
				_requestHelpers.Remove(requestHelper);
				requestHelper.Tcs.SetResult(grantResults);
			}

			//There are still pending requests, trigger those now.
			if (_requestHelpers.Any())
			{
				// The next request is taken in the order it was added.
				var requestHelper = _requestHelpers.First();
				RequestPermissions(requestHelper.Permissions, requestHelper.RequestCode);
			}
		}

		/// <summary>
		/// Callback method for permission requests. 
		/// This is raised when a permission has been accepted/rejected by the user.
		/// </summary>
		/// <param name="requestCode">Request code that has been passed to "RequestPermissions".</param>
		/// <param name="permissions">An array of permissions.</param>
		/// <param name="grantResults">An array of grant results.</param>
		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
			// A cancelled request comes back empty; each permission it asked for counts as denied,
			// so the awaiting task completes and queued requests are started.
			if (grantResults.Length == 0) // Request cancelled
				grantResults = _requestHelpers.FirstOrDefault(r => r.RequestCode == requestCode)?.Permissions
				    .Select(p => Permission.Denied).ToArray() ?? grantResults;

			SetResult(requestCode, permissions, grantResults);
		}
		
		#endregion

		#region Permission Request Helper Class

		/// <summary>
		/// A helper class for assisting with requesting permissions across android versions.
		/// </summary>
		private class RequestHelper
		{
			/// <summary>
			/// A helper object to manage permission requests.
			/// </summary>
			public RequestHelper(TaskCompletionSource<Permission[]> tcs, string[] permissions, int requestCode)
			{
				Tcs = tcs;
				Permissions = permissions;
				RequestCode = requestCode;
			}

			/// <summary>
			/// Permissions that are being requested.
			/// </summary>
			public string[] Permissions { get; private set; }

			/// <summary>
			/// A request code to track results from "RequestPermissions", this is helpful if permission requests are queued.
			/// </summary>
			public int RequestCode { get; private set; }

			/// <summary>
			/// Task returned to initial request call.
			/// </summary>
			public TaskCompletionSource<Permission[]> Tcs { get; private set; }
		}

		#endregion
	}
}
