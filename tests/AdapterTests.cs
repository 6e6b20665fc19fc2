/*
 * Tests the two adapters a connection gives for TestRecords, and the null both give for a table
 * that has no key.
 */
using System.Data;
using System.Data.Common;
using Xunit;

namespace MTeScaleServer.DatabaseManager.Tests
{
    public class AdapterTests : TestRecordsTable
    {
        [Fact]
        public void AdapterAddsRowsAndFillAdapterLoadsThemAll()
        {
            Store("1", "apple");
            DbDataAdapter adapter = _connection.GetDbDataAdapter("TestRecords");
            DataTable table = new DataTable();
            adapter.Fill(table);
            // Row 1 is already stored, yet this fill yields no rows, only the column layout, so
            // the values added next line up as SequenceNumber, Name.
            Assert.Empty(table.Rows);

            table.Rows.Add("2", "pear");
            adapter.Update(table);

            DataTable all = new DataTable();
            _connection.GetDbDataAdapter_Fill("TestRecords").Fill(all);
            // Two rows: row 1 stored by the fixture and row 2 sent by Update.
            Assert.Equal(2, all.Rows.Count);
        }

        [Fact]
        public void TableWithoutKeyGivesNoAdapter()
        {
            Execute("CREATE TABLE TestNoKey (Name varchar(20))");
            try
            {
                Assert.Null(_connection.GetDbDataAdapter("TestNoKey"));
                Assert.Null(_connection.GetDbDataAdapter_Fill("TestNoKey"));
            }
            finally
            {
                // Dropped in finally so a failed assert leaves no TestNoKey table behind.
                Execute("DROP TABLE TestNoKey");
            }
        }
    }
}
