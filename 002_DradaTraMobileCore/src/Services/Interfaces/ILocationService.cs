/*
 * Exposes the phone's current location and an asynchronous GPS location request.
 */
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
	public interface ILocationService
	{
        Location PhoneLocation { get; }
        Task<GpsLocation> RequestLocation();
	}
}
