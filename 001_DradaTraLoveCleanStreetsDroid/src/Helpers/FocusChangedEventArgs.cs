/*
 * Carries the new focus state raised through SearchViewQueryTextFocusListener.FocusChanged; the
 * value is fixed at construction.
 */
namespace DradaTra.LoveCleanStreets.Droid.Helpers
{
    public class FocusChangedEventArgs
    {
        public bool HasFocus { get; private set; }

        public FocusChangedEventArgs(bool hasFocus)
        {
            HasFocus = hasFocus;
        }
    }
}
