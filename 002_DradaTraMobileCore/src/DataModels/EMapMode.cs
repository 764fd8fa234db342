/*
 * Map modes numbered 1 to 3, so zero matches no member.
 */
namespace DradaTra.Mobile.Core.DataModels
{
    public enum EMapMode
    {
        Map = 1,
        Aerial = 2,
        Hybrid = 3
    }
}
