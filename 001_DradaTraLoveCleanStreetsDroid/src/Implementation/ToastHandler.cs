using Android.App;
using Android.Widget;
using DradaTra.Mobile.Core.Infrastructure;
using DradaTra.Mobile.Core.Messages;

namespace DradaTra.LoveCleanStreets.Droid.Implementation
{
	/// <summary>
	/// Implements a message handler that can be used by the LCS frameworks sender to send a Toast message to the user interface.
	/// This uses Android's long-running toast handling process and provides a more "native" feel for the Android platform.
	/// </summary>
	public class ToastHandler : IToastHandler
	{
		/// <summary>
		/// Android typed toast (stored so we can call Cancel if needed).
		/// </summary>
		private Toast _toast;

        /// <summary>
        /// Stores the last message displayed.
        /// This is used to determine if the player is spamming duplicate toasts.
        /// </summary>
        private ToastMessage _lastToast;

        /// <summary>
        /// Handles requests for a Toast being sent to the user interface.
        /// </summary>
        /// <param name="message">The Message element from the event</param>
        public void Handle(ToastMessage message)
		{
			// Durations over 2000 ms use Long. Exactly 2000 ms stays Short.
			ToastLength timeToShow = ToastLength.Short;

			// Determine the amount of time the toast message should be displayed for
			if (message.TimeLength.TotalMilliseconds > 2000)
				timeToShow = ToastLength.Long;

			// One Toast is reused, so a new message replaces the visible one instead of queuing. A
			// parent view means the toast is still showing. A repeat of the same text is then
			// skipped, and _lastToast is left unchanged.
			if (_toast == null) 
			{
                // Create a new toast alert to notify the player
                _toast = Toast.MakeText(global::Android.App.Application.Context, message.Message, timeToShow);
            }
			else 
			{
				// Update the existing cached Toast message
				
				// If this is a toast message spam, and it's still on the screen, just ignore it
				if (_toast.View.Parent != null 
				    && message.Message == _lastToast.Message)
					return;

				// Update the cached toast message
				_toast.SetText(message.Message);
				_toast.Duration = timeToShow;
            }
			
			// Show the new toast
			_toast.Show();

            // Store the new message
            _lastToast = message;
        }
	}
}
