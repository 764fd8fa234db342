/*
 * Marks a type that needs asynchronous setup through an awaited Initialize call.
 */
using System.Threading.Tasks;

namespace DradaTra.Mobile.Core.Utility
{
    public interface IAsyncInitialize
    {
        Task Initialize();
    }
}
