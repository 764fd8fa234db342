/*
 * Places a call to a number, with a display name alongside.
 */
namespace DradaTra.Mobile.Core.Launchers
{
    public interface IDialer
    {
        void CallNumber(string name, string number);
    }
}
