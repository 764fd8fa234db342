/*
 * One report check, returning an issue whose message is empty when none is found.
 */
namespace DradaTra.Mobile.Core.DataModels.Validation
{
    public interface IReportValidationRule
    {
        IReportIssue CheckForIssue();
    }
}
