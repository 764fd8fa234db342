/*
 * Day-count choices whose underlying values equal the number of days.
 */
namespace DradaTra.Mobile.Core.DataModels
{
    public enum ENumberOfDays
    {
        One = 1,
        Seven = 7,
        Thirty = 30,
        Ninety = 90
    }
}
