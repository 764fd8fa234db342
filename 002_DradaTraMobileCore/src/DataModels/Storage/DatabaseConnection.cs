/*
 * Wraps one sqlite-net SQLiteConnection behind IDatabaseConnection and passes each call straight
 * through. Callers drive transactions: BeginTransaction must be followed by Commit or Rollback on
 * this same connection.
 */
using System.Collections.Generic;
using SQLite;

namespace DradaTra.Mobile.Core.DataModels.Storage
{
    public class DatabaseConnection : IDatabaseConnection
    {
        private readonly SQLiteConnection _connection;

        internal DatabaseConnection(string dbName)
        {
            // storeDateTimeAsTicks makes DateTime columns hold tick counts rather than text.
            _connection = new SQLiteConnection(dbName, storeDateTimeAsTicks: true);
        }

        public void BeginTransaction()
        {
            _connection.BeginTransaction();
        }

        public void Commit()
        {
            _connection.Commit();
        }

        public void Rollback()
        {
            _connection.Rollback();
        }

        public CreateTableResult CreateTable<T>() where T : class, new()
        {
            return _connection.CreateTable<T>();
        }

        public void DropTable<T>() where T : class, new()
        {
            _connection.DropTable<T>();
        }

        /// <summary>
        /// With runInTransaction left true, the whole batch is inserted inside one transaction. The
        /// return value is the count of rows inserted.
        /// </summary>
        public int InsertAll(System.Collections.IEnumerable objects, bool runInTransaction = true)
        {
            return _connection.InsertAll(objects, runInTransaction);
        }

        /// <summary>
        /// Wraps the library's query so that callers only see ITableQuery.
        /// </summary>
        public ITableQuery<T> Table<T>() where T : class, new()
        {
            return new DatabaseTableQuery<T>(_connection.Table<T>());
        }
    }
}
