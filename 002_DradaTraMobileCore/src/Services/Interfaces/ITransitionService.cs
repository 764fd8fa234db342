using System;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Provides an awkward kind of temporary storage facility for the passing of complex objects with screen
    /// transitions.  
    /// </summary>
    /// <remarks>
    /// Since the object types are swapped across process boundaries need to refactor to incorporate a container
    /// in all the View Models. Revised interface of AddResult(Guid)/RetrieveResult(Guid).  Have not done this yet
    /// because the way AccassNavigate works is that that you have to supply actual instantiated parameters of the
    /// target View Model type instead of allowing the View Model constructor to do this for you (that's reilly this
    /// interface is acting as a surrogate constructor).
    /// </remarks>
    public interface ITransitionService
    {
        /// <summary>
        /// Allows storage of one entity that can be recalled during a screen transition.  Typically
        /// the first screen starts an activity concludd by calling this method, and the other screen
        /// callreed by the Navigation Framework which is not able to pass arbitrary complex types with
        /// the call, recalls the value stored by this method.
        /// </summary>
        /// <param name="data">The entity to be retained across a screen transition</param>
        Guid Add(Object data);

        /// <summary>
        /// Allows the receipt of a previously stored data element resulting from an activity
        /// undertaken as part of a screen transition.
        /// </summary>
        /// <returns>The value passed into a corresponding call to Add()</returns>
        Object Retrieve(Guid key);
    }
}
