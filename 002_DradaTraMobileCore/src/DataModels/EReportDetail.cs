/*
 * Report detail kinds: Description, Category and ExtraQuestion, numbered from 0.
 */
namespace DradaTra.Mobile.Core.DataModels
{
    public enum EReportDetail
    {
        Description,
        Category,
        ExtraQuestion
    }
}
