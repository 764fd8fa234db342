/*
 * GPS states from NotSet through Bad, Fair and Good, plus NoGps.
 */
namespace DradaTra.Mobile.Core.DataModels
{
    public enum EGpsStatus
    {
        NotSet,
        Searching,
        Bad,
        Fair,
        Good,
        NoGps
    }
}
