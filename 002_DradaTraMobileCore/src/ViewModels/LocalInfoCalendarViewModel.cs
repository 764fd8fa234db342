using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.ViewModels.Abstract;

namespace DradaTra.Mobile.Core.ViewModels
{
    /// <summary>
    /// A local information feed of type Calendar.
    /// </summary>
    public class LocalInfoCalendarViewModel : AbstractLocalEventsFeedItemViewModel
    {
        public LocalInfoCalendarViewModel(ILocalInfoService localInfoService) : base(localInfoService)
        {
        }
    }
}
