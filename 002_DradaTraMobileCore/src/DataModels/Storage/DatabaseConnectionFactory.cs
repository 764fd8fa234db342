/*
 * Each call opens a new, separate DatabaseConnection for the named database; connections are not
 * cached.
 */
namespace DradaTra.Mobile.Core.DataModels.Storage
{
    public class DatabaseConnectionFactory : IDatabaseConnectionFactory
    {
        public IDatabaseConnection GetConnection(string databaseName)
        {
            return new DatabaseConnection(databaseName);
        }
    }
}
