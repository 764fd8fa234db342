using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.ViewModels.Abstract;

namespace DradaTra.Mobile.Core.ViewModels
{
    /// <summary>
    /// A local information feed of type Map.
    /// </summary>
    public class LocalInfoMapViewModel : AbstractLocalEventsFeedItemViewModel
    {
        public LocalInfoMapViewModel(ILocalInfoService localInfoService) : base(localInfoService)
        {
        }
    }
}
