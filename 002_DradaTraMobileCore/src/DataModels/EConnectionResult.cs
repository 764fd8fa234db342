/*
 * Three connection outcomes: Ok, InvalidReply and NoInternet, numbered 0 to 2.
 */
using MvvmCross.Platform.Converters;

namespace DradaTra.Mobile.Core.DataModels
{
    public enum EConnectionResult
    {
        Ok, InvalidReply, NoInternet
    }
}
