namespace DradaTra.Mobile.Core.Enums
{
    /// <summary>
    /// Report status ids: new reports are posted with 1; 2 is open, 3 in progress, 5 closed and 6
    /// unjustified.
    /// </summary>
    public enum EStatus
    {
        NEW = 1,
        ACTION_FIRST = 2,
        ACTION_COMPLETE = 5,
        REJECTED = 6
    }
}
