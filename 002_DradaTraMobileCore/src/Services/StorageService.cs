using System.Collections.Generic;
using System.Linq;
using DradaTra.Mobile.Core.DataModels.Storage;
using DradaTra.Mobile.Core.Services.Interfaces;

namespace DradaTra.Mobile.Core.Services
{
    /// <summary>
    /// Thin wrapper over one SQLite connection that stores each entity type as a whole table and
    /// reads it back.
    /// </summary>
    public class StorageService : IStorageService
    {
        #region Private Fields

        /// <summary>
        ///     The database connection.
        /// </summary>
        private readonly IDatabaseConnection _connection;

        /// <summary>
        ///     Represents the object to lock during a write transaction, and while reading.
        /// </summary>
        /// <remarks>
        ///     The writing should be marked as
        ///     being in a transaction to handle further spooled writes during a transaction.
        /// </remarks>
        private readonly object _writeLock = new object();

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="StorageService" /> class.
        ///     <para>
        ///         This is the constructor used by MvvmCross.
        ///     </para>
        /// </summary>
        /// <param name="factory">The factory for generating database connections.</param>
        /// <param name="location">The database location.</param>
        public StorageService(IDatabaseConnectionFactory factory, IDatabaseLocation location)
        {
            // Every table is created at startup, so reads of a type that was never saved return an
            // empty list or null instead of failing.
            _connection = factory.GetConnection(location.Location);
            _connection.CreateTable<Profile>();
            _connection.CreateTable<LocalInfoFeedSetting>();
            _connection.CreateTable<ProgressReport>();
            _connection.CreateTable<ProgressReportImage>();
            _connection.CreateTable<ProgressReportVideo>();
            _connection.CreateTable<UnsentReport>();
            _connection.CreateTable<UnsentReportImage>();
            _connection.CreateTable<UnsentReportVideo>();
            _connection.CreateTable<Device>();
            _connection.CreateTable<Database>();
            _connection.CreateTable<Config>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Update the entity in the data store.
        /// </summary>
        /// <typeparam name="T">
        ///     The type of entity.
        /// </typeparam>
        /// <param name="entity">The entity.</param>
        public void Refresh<T>(T entity)
            where T : class, new()
        {
            this.Refresh<T>(new[] { entity });
        }

        /// <summary>
        ///     Update the entities in the data store.
        /// </summary>
        /// <typeparam name="T">
        ///     The type of entity.
        /// </typeparam>
        /// <param name="entities">The entities.</param>
        public void Refresh<T>(IEnumerable<T> entities)
            where T : class, new()
        {
            // The lock and the single transaction keep the drop, create and insert together, so a
            // reader never sees a table that is dropped but not yet refilled.
            lock (_writeLock)
            {
                _connection.BeginTransaction();
                try
                {
                    // Dropping and recreating replaces every row of this type; an empty sequence
                    // leaves the table empty.
                    _connection.DropTable<T>();
                    _connection.CreateTable<T>();
                    // runInTransaction is false because the outer transaction already covers the
                    // inserts.
                    _connection.InsertAll(entities, runInTransaction: false);
                    _connection.Commit();
                }
                catch
                {
                    // A failed refresh keeps the rows it started from and leaves no transaction open.
                    _connection.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        ///     Select all the entities.
        /// </summary>
        /// <returns>A list of entities.</returns>
        /// <typeparam name="T">
        ///     The type of entity.
        /// </typeparam>
        public List<T> SelectAll<T>()
            where T : class, new()
        {
            lock (_writeLock)
            {
                return _connection.Table<T>().ToList();
            }
        }

        /// <summary>
        ///     Select a single entity.
        /// </summary>
        /// <returns>The first instance of the entity.</returns>
        /// <typeparam name="T">
        ///     The type of entity.
        /// </typeparam>
        public T SelectSingle<T>()
            where T : class, new()
        {
            // Returns null when the table is empty, which callers use to mean nothing was stored.
            lock (_writeLock)
            {
                return _connection.Table<T>().FirstOrDefault();
            }
        }

        #endregion
    }
}
