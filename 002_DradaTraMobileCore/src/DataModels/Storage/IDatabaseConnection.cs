using System.Collections;
using SQLite;

namespace DradaTra.Mobile.Core.DataModels.Storage
{
    /// <summary>
    /// SQLite-net operations behind an interface; BeginTransaction must be paired with Commit or Rollback.
    /// </summary>
    public interface IDatabaseConnection
    {
        void BeginTransaction();
        void Commit();
        void Rollback();
        CreateTableResult CreateTable<T>() where T : class, new();
        ITableQuery<T> Table<T>() where T : class, new();
        void DropTable<T>() where T : class, new();
        /// <summary>
        /// runInTransaction wraps the whole insert in one transaction.
        /// </summary>
        int InsertAll(IEnumerable objects, bool runInTransaction);
    }
}
