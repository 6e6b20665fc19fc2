/*
 * Tests how GetDatabaseVersion picks the layout: "OldFormat" when the three old tables exist,
 * "NewFormat" when all six new ones do, and the settings' DatabaseFormat otherwise. CreateDatabase
 * follows the same choice. The tables are made and dropped through TestRecordsTable.Execute on its
 * own connection, and the same connection object sees each change, so the layout is found again on
 * every call. The settings and the tables are put back in finally.
 */
using System.Linq;
using MTeScaleServer.Utility;
using Xunit;

namespace MTeScaleServer.DatabaseManager.Tests
{
    public class LayoutTests
    {
        // TradeInfo_bTwin, in both layouts, is the example's table that db/setup.sh makes.
        private static readonly string[] OldFormatTables = { "TradeInfo_36Label", "TradeInfo_36Ticket", "TradeInfo_i15" };
        /// <summary>
        /// Every one of these must exist: dropping TradeInfo_RL00 alone falls back to the settings.
        /// </summary>
        private static readonly string[] NewFormatTables = { "ScaleInfo", "TradeInfo_BlackEagle", "TradeInfo_I15",
            "TradeInfo_I15_SubTotal", "TradeInfo_I15WANII", "TradeInfo_RL00" };

        [Fact]
        public void LayoutComesFromTheTablesElseFromTheSettings()
        {
            AppSettings settings = ApplicationSettings.Instance.AppSettings;
            string configured = settings.DatabaseFormat;
            // A value that is neither layout name, so a fallback to the settings can be told
            // apart.
            settings.DatabaseFormat = "FromSettings";
            IDBConnection connection = DataBaseFactory.CreateDBConnection("ODBC");
            try
            {
                Assert.Equal("FromSettings", connection.GetDatabaseVersion());
                connection.ConnectionOpen();
                Assert.Equal("FromSettings", connection.GetDatabaseVersion());

                TestRecordsTable.Execute(OldFormatTables.Select(Create).ToArray());
                Assert.Equal("OldFormat", connection.GetDatabaseVersion());
                Assert.IsType<DatabaseForOldFormat>(DataBaseFactory.CreateDatabase());

                // The old tables go before the new ones are made, so the two layouts never exist
                // at once.
                TestRecordsTable.Execute(OldFormatTables.Select(Drop).Concat(NewFormatTables.Select(Create)).ToArray());
                Assert.Equal("NewFormat", connection.GetDatabaseVersion());
                Assert.IsType<DatabaseForNewFormat>(DataBaseFactory.CreateDatabase());

                TestRecordsTable.Execute(Drop("TradeInfo_RL00"));
                Assert.Equal("FromSettings", connection.GetDatabaseVersion());
            }
            finally
            {
                settings.DatabaseFormat = configured;
                connection.ConnectionClose();
                // Dropping all nine with IF EXISTS cleans up whichever point the test reached.
                TestRecordsTable.Execute(OldFormatTables.Concat(NewFormatTables).Select(Drop).ToArray());
            }
        }

        /// <summary>
        /// Only the table's name counts for the layout, so one column is enough.
        /// </summary>
        private static string Create(string table)
        {
            return "CREATE TABLE " + table + " (Id int)";
        }

        private static string Drop(string table)
        {
            return "DROP TABLE IF EXISTS " + table;
        }
    }
}
