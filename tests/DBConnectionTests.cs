/*
 * Checks the ODBC connection to the DSN in the settings, the false that a missing DSN gives, and
 * the factory's lookup of providers by name.
 */
using System.Data;
using Xunit;

namespace MTeScaleServer.DatabaseManager.Tests
{
    [Collection("Database")]
    public class DBConnectionTests
    {
        [Fact]
        public void OdbcConnectionOpensAndCloses()
        {
            // Lower case here and "ODBC" elsewhere give the same connection.
            IDBConnection connection = DataBaseFactory.CreateDBConnection("odbc");

            Assert.True(connection.ConnectionOpen());
            Assert.Equal(ConnectionState.Open, connection.State);
            Assert.True(connection.ConnectionClose());
            Assert.Equal(ConnectionState.Closed, connection.State);
        }

        [Fact]
        public void MissingDsnFailsAfterItsTries()
        {
            IDBConnection connection = DataBaseFactory.CreateDBConnection("ODBC");
            // For ODBC, Database holds the DSN name.
            connection.Database = "NoSuchDsn";

            // A failed open returns false rather than throwing.
            Assert.False(connection.ConnectionOpen());
        }

        [Fact]
        public void FactoryCreatesProviderByNameIgnoringCase()
        {
            Assert.IsType<DBConnectionForSqlServer>(DataBaseFactory.CreateDBConnection("sqlserver"));
            // An unknown provider name yields null, not an exception.
            Assert.Null(DataBaseFactory.CreateDBConnection("NoSuchProvider"));
        }
    }
}
