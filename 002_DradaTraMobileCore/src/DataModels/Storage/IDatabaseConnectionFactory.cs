/*
 * Hands out a database connection chosen by database name.
 */
namespace DradaTra.Mobile.Core.DataModels.Storage
{
    public interface IDatabaseConnectionFactory
    {
        IDatabaseConnection GetConnection(string databaseName);
    }
}
