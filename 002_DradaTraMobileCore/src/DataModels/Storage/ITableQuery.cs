/*
 * An enumerable query over one table, with FirstOrDefault for a single row.
 */
using System.Collections.Generic;
using SQLite;

namespace DradaTra.Mobile.Core.DataModels.Storage
{
    public interface ITableQuery<T> : IEnumerable<T>
        where T : class, new()
    {
        T FirstOrDefault();
    }
}
