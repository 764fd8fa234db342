using DradaTra.Mobile.Core.DataModels;
using MvvmCross.Platform.Platform;
using MvvmCross.Plugins.Messenger;
using Newtonsoft.Json;

namespace DradaTra.Mobile.Core.DataProviders
{
    /// <summary>
    /// Helper class which deserialise "row" string from push notifications and provides access to healthy city "warning page" push notification
    /// </summary>
    public static class PushNotificationHandler
    {
        /// <summary>
        /// Deserialise specified responseContent.
        /// </summary>
        /// <param name="responseContent">Response content.</param>
        public static PushNotificationPayload Deserialise(string responseContent)
        {
            // Any JSON error, such as malformed text, gives null rather than an exception.
            PushNotificationPayload result;

            try
            {
                // Newtonsoft returns null for null or empty input.
                result = JsonConvert.DeserializeObject<PushNotificationPayload>(responseContent);
            }
            catch
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Gets the push notification provided key "title", "description" and "url".
        /// </summary>
        /// <returns>The push notification.</returns>
        /// <param name="title">Health city page title.</param>
        /// <param name="description">Health city page text.</param>
        /// <param name="url">Health city page link</param>
        public static ExternalLinkAlert GetLocalInformationAlert(string title, string description, string url)
        {
            ExternalLinkAlert result = null;
            // An alert is built only when title, description and url are all non-empty; otherwise
            // the result is null.
            if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(description) && !string.IsNullOrEmpty(url))
            {
                result = new ExternalLinkAlert
                {
                    Title = title,
                    Description = description,
                    Url = url
                };
            }
            return result;
        }
    }
}
