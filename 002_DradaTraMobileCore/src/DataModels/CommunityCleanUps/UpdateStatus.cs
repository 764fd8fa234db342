/*
 * Lists the states of a community clean-up update, from Loading through Ready.
 */
namespace DradaTra.Mobile.Core.DataModels.CommunityCleanUps
{
    public enum UpdateStatus
    {
        Loading,
        InProgress,
        EnterEmail,
        Sending,
        TryAgain,
        Ready
    }
}
