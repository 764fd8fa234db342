/*
 * Declares an activity contract that requests Android permissions asynchronously under a request
 * code, yielding Permission results.
 */
using System.Threading.Tasks;
using Android.Content.PM;

namespace DradaTra.LoveCleanStreets.Droid.Implementation
{
    internal interface ILcsActivity
    {
        Task<Permission[]> RequestPermissionsAsync(string[] permissions, int requestCode);
    }
}
