/*
 * Adapts a sqlite-net TableQuery to ITableQuery, exposing only the first row and enumeration.
 */
using System.Collections;
using System.Collections.Generic;
using SQLite;

namespace DradaTra.Mobile.Core.DataModels.Storage
{
    public class DatabaseTableQuery<T> : ITableQuery<T>
        where T : class, new()
    {
        private TableQuery<T> _tableQuery;

        internal DatabaseTableQuery(TableQuery<T> tableQuery)
        {
            _tableQuery = tableQuery;
        }

        /// <summary>
        /// Returns null when the query has no rows, since T is a class.
        /// </summary>
        public T FirstOrDefault()
        {
            return _tableQuery.FirstOrDefault();
        }

        /// <summary>
        /// The generic and non-generic enumerators both delegate to the same query, so either way
        /// of iterating yields the same rows.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return _tableQuery.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _tableQuery.GetEnumerator();
        }
    }
}
