using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.Messages
{
    /// <summary>
    ///     Message for setting the message box.
    /// </summary>
    public class MessageBoxMessage : MvxMessage
    {
        #region Public Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="MessageBoxMessage" /> class.
        /// </summary>
        /// <param name="sender">The message sender.</param>
        /// <param name="message">The message to display in the message box.</param>
        public MessageBoxMessage(object sender, string message) : this(sender, null, message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MessageBoxMessage" /> class.
        /// </summary>
        /// <param name="sender">The message sender.</param>
        /// <param name="title">The title of the message box.</param>
        /// <param name="message">The message to display in the message box.</param>
        public MessageBoxMessage(object sender, string title, string message) : base(sender)
        {
            // The title may be null; the two-argument constructor always passes null for it.
            Title = title;
            Message = message;
        }

        #endregion

        /// <summary>
        ///     Gets the title of the message box.
        /// </summary>
        /// <value>
        ///     The message box title.
        /// </value>
        public string Title { get; private set; }

        /// <summary>
        ///     Gets the message.
        /// </summary>
        /// <value>
        ///     The message.
        /// </value>
        public string Message { get; private set; }

        #region Public Methods

        /// <inheritdoc cref="object.GetHashCode" />
        public override int GetHashCode()
        {
            // unchecked lets the multiply by 397 wrap around instead of throwing if checked
            // arithmetic is on.
            unchecked
            {
                // A null title or message counts as 0, matching Equals, which treats two nulls as
                // equal.
                return ((Title != null ? Title.GetHashCode() : 0) * 397) ^ (Message != null ? Message.GetHashCode() : 0);
            }
        }

        /// <inheritdoc cref="object.Equals(object)" />
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact type must match, so a subclass instance never equals a base instance with
            // the same text.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((MessageBoxMessage)obj);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        ///     Determines if the <see cref="MessageBoxMessage" /> is equatable to this instance.
        /// </summary>
        /// <param name="other">The other <see cref="MessageBoxMessage" />.</param>
        /// <returns>
        ///     Whether the instances are equatable.
        /// </returns>
        protected bool Equals(MessageBoxMessage other)
        {
            // Equality looks only at the title and message, not the sender, so two boxes with the
            // same text from different senders are equal.
            return string.Equals(Title, other.Title) && string.Equals(Message, other.Message);
        }

        #endregion
    }
}
