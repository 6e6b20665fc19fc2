/*
 * Declares what table handlers and the tests use from a database connection: its settings, opening
 * and closing with a State to match, the name of the table layout, adapters for one table, and a
 * check for a stored value.
 */
using System.Data;
using System.Data.Common;

namespace MTeScaleServer.DatabaseManager
{
    /// <summary>
    /// A connection to the configured database; table handlers hold only this interface.
    /// </summary>
    public interface IDBConnection
    {
        string UserName { get; set; }
        string DataSource { get; set; }
        string ProviderName { get; set; }
        string Database { get; set; }
        string Password { get; set; }
        ConnectionState State { get; set; }
        DbConnection Connection { get; }

        bool ConnectionOpen();
        bool ConnectionClose();
        string GetDatabaseVersion();

        /// <summary>
        /// The tests expect the first adapter to fill no rows, so it serves only to add them, and
        /// the _Fill one to load every row; both give null for a table without a primary key.
        /// </summary>
        DbDataAdapter GetDbDataAdapter(string tableName);
        DbDataAdapter GetDbDataAdapter_Fill(string tableName);
        bool RepeatCheck(string tableName, string fieldName, object fieldValue);
    }
}
