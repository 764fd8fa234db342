namespace DradaTra.Mobile.Core.DataModels
{
    /// <summary>
    /// Marks an alert sent to the device, such as an external link.
    /// </summary>
    public interface IAlert
    {
    }
}
