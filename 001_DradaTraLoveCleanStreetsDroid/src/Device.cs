/*
 * Supplies the device identifier, read from the Android secure settings' AndroidId on first access
 * and cached; a value set explicitly takes its place.
 */
using Android.App;
using Android.Provider;
using DradaTra.Mobile.Core.DataModels;

namespace DradaTra.LoveCleanStreets.Droid
{
    public class Device : IDevice
    {
        private string _deviceId;
        public string DeviceId
        {
            get
            {
                // Setting a blank value makes the next read fetch AndroidId again.
                if (string.IsNullOrWhiteSpace(_deviceId))
                {
                    _deviceId = Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);
                }
                return _deviceId;
            }
            set
            {
                _deviceId = value;
            }
        }
    }
}
