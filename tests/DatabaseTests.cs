/*
 * Tests that the database object the factory makes sends each record to the handler of its scale
 * type. The scale type matches regardless of case: "TESTSCALE" and "testscale" both reach handlers
 * whose type is "TestScale".
 */
using System.Collections.Generic;
using System.Data;
using Xunit;

namespace MTeScaleServer.DatabaseManager.Tests
{
    public class DatabaseTests : TestRecordsTable
    {
        [Fact]
        public void RecordReachesTheHandlerOfItsScaleType()
        {
            // Neither layout is complete, so the configured NewFormat is created.
            IDatabase database = DataBaseFactory.CreateDatabase();
            string display = "";

            Assert.IsType<DatabaseForNewFormat>(database);
            // The database object comes back with its connection already open.
            Assert.Equal(ConnectionState.Open, database.State);
            Assert.True(database.InsertData(new TestRecord { Name = "apple" }, "1", "TESTSCALE", ref display));
            Assert.Equal("1,apple,", display);
            // The row is checked through the fixture's own connection, so it really reached the
            // table.
            Assert.True(_connection.RepeatCheck("TestRecords", "SequenceNumber", "1"));
            // An unknown scale type throws instead of returning false.
            Assert.Throws<KeyNotFoundException>(() => database.InsertData(new TestRecord(), "2", "NoSuchScale", ref display));
        }

        [Fact]
        public void OldFormatDatabaseRoutesToOldFormatHandlers()
        {
            // A layout given by name is used without looking at the tables.
            IDatabase database = DataBaseFactory.CreateDatabase("OldFormat");
            string display = "";

            // Only TestOldFormatTable answers false with "old layout 7", so this shows which
            // handler got the record.
            Assert.False(database.InsertData(new TestRecord(), "7", "testscale", ref display));
            Assert.Equal("old layout 7", display);
        }
    }
}
