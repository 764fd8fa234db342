namespace DradaTra.Mobile.Core.DataModels
{
    /// <summary>
    /// The concrete implementation of this unique identifier should be stored
    /// on the device, however this is not possible in the short term.
    /// </summary>
    /// <remarks>This is only partially thought through at this stage</remarks>
    public interface IDevice
    {
        /// <summary>
        /// A unique string identifier for the device.
        /// </summary>
        string DeviceId { get; set; }
    }
}
