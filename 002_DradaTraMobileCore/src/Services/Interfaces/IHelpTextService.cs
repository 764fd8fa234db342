/*
 * Fetches help text asynchronously; the task carries no result value.
 */
using System.Threading.Tasks;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    public interface IHelpTextService
    {
        Task GetHelpText();
    }
}
