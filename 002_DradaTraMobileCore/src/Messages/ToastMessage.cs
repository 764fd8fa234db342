/*
 * Messenger message holding a toast's text and how long it stays. The two-argument constructor
 * uses three seconds, and both values remain settable after construction.
 */
using System;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Messages
{
    public class ToastMessage : MvxMessage
    {
        public TimeSpan TimeLength { get; set; }

        public string Message { get; set; }

        public ToastMessage(object sender, string message)
            : this(sender, message, TimeSpan.FromSeconds(3))
        {
        }

        public ToastMessage(object sender, string message, TimeSpan timeSpan)
            : base(sender)
        {
            Message = message;
            TimeLength = timeSpan;
        }
    }
}
