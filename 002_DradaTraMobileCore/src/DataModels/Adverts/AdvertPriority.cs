/*
 * Ranks adverts on a spaced scale of one, five and nine.
 */
namespace DradaTra.Mobile.Core.DataModels.Adverts
{
    public enum AdvertPriority
    {
        Low = 1,
        Medium = 5,
        High = 9
    }
}
