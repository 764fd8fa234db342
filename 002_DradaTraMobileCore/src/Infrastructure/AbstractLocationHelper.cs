/*
 * Decides, from whether location services are on, when to show a location prompt and when to
 * reload data afterward, with subclasses supplying the platform check. The state starts with
 * neither step done. ShowLocationDialog asks for the prompt only the first time services are found
 * off, and ReloadData returns true once after services come back on. If services go off again
 * after a reload, the state returns to "shown but not reloaded", so the next switch back on
 * triggers another reload without asking for the prompt again.
 */
namespace DradaTra.Mobile.Core.Infrastructure
{
    using System.Threading.Tasks;
    using DradaTra.Mobile.Core.DataModels;

    public abstract class AbstractLocationHelper : ILocationHelper
    {
        #region Protected Propertys
        protected readonly IProfile _profile;
        #endregion

        #region State
        private LocationHelperState _locationHelperState;

        public class LocationHelperState
        {
            public LocationHelperState(bool dialogShown, bool dataReloaded)
            {
                DialogShown = dialogShown;
                DataReloaded = dataReloaded;
            }

            public bool DialogShown { get; private set; }

            public bool DataReloaded { get; private set; }
        }

        #endregion

        #region Constructor
        public AbstractLocationHelper(IProfile profile)
        {
            _profile = profile;
            _locationHelperState = new LocationHelperState(false, false);
        }
        #endregion

        #region Interface Implementation
        public async Task<bool> ShowLocationDialog()
        {
            var locationServicesEnabled =  await LocationServicesEnabled();
           
            if (!locationServicesEnabled && !_locationHelperState.DialogShown)
            {
                _locationHelperState = new LocationHelperState(true, false);
                return true;
            }

            if (!locationServicesEnabled && _locationHelperState.DialogShown && _locationHelperState.DataReloaded)
            {
                _locationHelperState = new LocationHelperState(true, false);
            }

            return false;
        }
       
        public async Task<bool> ReloadData()
        {
            var locationServicesEnabled = await LocationServicesEnabled();

            if (_locationHelperState.DialogShown & locationServicesEnabled && !_locationHelperState.DataReloaded)
            {
                _locationHelperState = new LocationHelperState(true, true);
                return true;
            }

            return false;
        }

        public abstract Task<bool> LocationServicesEnabled();

        #endregion
    }
}
