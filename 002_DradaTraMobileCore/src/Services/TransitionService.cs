using System;
using System.Collections.Generic;
using DradaTra.Mobile.Core.Services.Interfaces;

namespace DradaTra.Mobile.Core.Services
{
    /// <summary>
    /// Hands data from one view model to the next under a new Guid; each entry can be read once.
    /// </summary>
    public class TransitionService : ITransitionService
    {
        #region Private Fields

        /// <summary>
        /// Gets the transition data store.
        /// </summary>
        /// <value>
        /// The store.
        /// </value>
        private readonly IDictionary<Guid, object> _store;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TransitionService"/> class.
        /// <para>This is the constructor used by MvvmCross.</para>
        /// </summary>
        public TransitionService()
        {
            _store = new System.Collections.Generic.Dictionary<Guid, object>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds data to the transition service.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>
        /// The id for the data.
        /// </returns>
        public Guid Add(object data)
        {
            var id = Guid.NewGuid();
            // A new Guid is made for every call, so adding the same object twice gives two
            // separate keys.
            _store.Add(id, data);
            return id;
        }

        /// <summary>
        /// Retrieves data from the transition service.
        /// </summary>
        /// <param name="key">The key for the stored data.</param>
        /// <returns>The <see cref="object"/> data.</returns>
        public object Retrieve(Guid key)
        {
            // A key that is missing or already retrieved throws KeyNotFoundException, because the
            // entry is removed on the first read.
            var value = _store[key];
            _store.Remove(key);
            return value;
        }

        #endregion
    }
}
