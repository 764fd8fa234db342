using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.ViewModels.Abstract;

namespace DradaTra.Mobile.Core.ViewModels
{
    /// <summary>
    /// A local information feed of type List.
    /// </summary>
    public class LocalInfoListViewModel : AbstractLocalEventsFeedItemViewModel
    {
        public LocalInfoListViewModel(ILocalInfoService localInfoService) : base(localInfoService)
        {
        }
    }
}
