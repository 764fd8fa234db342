using DradaTra.Mobile.Core.Services.Interfaces;

namespace DradaTra.Mobile.Core.ViewModels
{
    /// <summary>
    /// Notice that this version is switched off, showing the authority's more-info page.
    /// </summary>
    public class EndOfLifeViewModel : BaseViewModel
    {
        public string Url { get; private set; }

        public EndOfLifeViewModel(IBrandingService brandingService)
        {
            Url = brandingService.AuthorityBranding?.AppSettings?.MoreInfoLink;
        }
    }
}
