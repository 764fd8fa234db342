/*
 * Carries the category name passed to the photo step when editing a report update.
 */
namespace DradaTra.Mobile.Core.ViewModels
{
    public class ReportUpdateDetails
    {
        public string CategoryName { get; set; }
    }
}
