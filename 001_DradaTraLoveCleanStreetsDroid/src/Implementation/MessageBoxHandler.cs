using DradaTra.Mobile.Core.Infrastructure;
using DradaTra.Mobile.Core.Messages;

namespace DradaTra.LoveCleanStreets.Droid.Implementation
{
	/// <summary>
	/// Implements a message handler that can be using by messaging sender to send a message to the interface.
	/// </summary>
	public class MessageBoxHandler : IMessageBoxHandler
	{
		private readonly IToastHandler _toastHandler;

		/// <summary>
		/// Message handler constructor (called by handler manager).
		/// </summary>
		/// <param name="toastHandler">Toast message handler, used to output the message.</param>
		public MessageBoxHandler(IToastHandler toastHandler)
		{
			_toastHandler = toastHandler;
		}

		/// <summary>
		/// Handle a message (eg display a message box that the user needs to respond to).
		/// </summary>
		/// <param name="message">The Message element from the event</param>
		public void Handle(MessageBoxMessage message)
		{
			// The title is added with " - " only when set. For example, "Error" and "Failed" give
			// "Error - Failed". The message is shown as a toast, so no reply is collected.
			var toPrint = string.IsNullOrEmpty(message.Title) ? "" : message.Title + " - ";
			toPrint += message.Message;

			_toastHandler.Handle(new ToastMessage(this, toPrint));
		}
	}
}
