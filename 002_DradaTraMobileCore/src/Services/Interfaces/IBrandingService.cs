/*
 * Loads authority branding asynchronously, answering with a bool, and tracks whether the
 * end-of-life message has been seen.
 */
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    public interface IBrandingService
    {
        AuthorityBranding AuthorityBranding { get; }
        bool EndOfLifeMessageSeen { get; set; }

        Task<bool> LoadAuthorityBrandingAsync();
    }
}
