/*
 * Storage row holding a device id. The constructor copies it from an IDevice, and CopyToDataModel
 * copies it back.
 */
namespace DradaTra.Mobile.Core.DataModels.Storage
{
    public class Device
    {
        public Device()
        {
        }

        public Device(IDevice device)
        {
            DeviceId = device.DeviceId;
        }

        public string DeviceId { get; set; }

        public void CopyToDataModel(IDevice device)
        {
            device.DeviceId = DeviceId;
        }
    }
}
