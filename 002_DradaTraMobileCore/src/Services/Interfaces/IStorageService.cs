using System.Collections.Generic;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Stores or updates entities and reads them back.
    /// </summary>
    public interface IStorageService
    {
        /// <summary>
        /// Refresh an entity in the database, used to store the entity if it does not already
        /// exist or update the record if it does.
        /// </summary>
        /// <typeparam name="T">The type of the entity to refresh.</typeparam>
        /// <param name="entity">The entity to refresh.</param>
        void Refresh<T>(T entity) where T : class, new();

        /// <summary>
        /// Refresh entities in the database, used to store the entities if they do not already
        /// exist in the database or update the records if they do.
        /// </summary>
        /// <typeparam name="T">The type of the entities to refresh.</typeparam>
        /// <param name="entities">The entities to refresh.</param>
        void Refresh<T>(IEnumerable<T> entities) where T : class, new();

        /// <summary>
        /// Select all the entities of the specified type.
        /// </summary>
        /// <typeparam name="T">the type of entities to select.</typeparam>
        /// <returns>the selected entities.</returns>
        List<T> SelectAll<T>() where T : class, new();
        
        /// <summary>
        /// Select a single entity of the specified type.
        /// </summary>
        /// <typeparam name="T">Type of entity to select.</typeparam>
        /// <returns>An entity of the specified type or null if no records are available.</returns>
        T SelectSingle<T>() where T : class, new();
    }
}
