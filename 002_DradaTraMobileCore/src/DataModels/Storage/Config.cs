/*
 * Storage row holding a single message string, DeprecatedMessage.
 */
namespace DradaTra.Mobile.Core.DataModels.Storage
{
    public class Config
    {
        public string DeprecatedMessage { get; set; }
    }
}
