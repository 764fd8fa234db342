namespace DradaTra.Mobile.Core.DataModels
{
    /// <summary>
    /// Enum to control whether or not certain API calls Send A Validation Email
    /// </summary>
    public enum ESendValidationEmail
    {
        /// <summary>
        /// Send Validation Email
        /// </summary>
        AlwaysSend = 1,
        /// <summary>
        /// Don't Send Validation Email
        /// </summary>
        DontSend= 2,
        /// <summary>
        /// Use Fallback.  Keeps the validation email setting of the config.
        /// </summary>
        UseFallback = 3
    }
}
