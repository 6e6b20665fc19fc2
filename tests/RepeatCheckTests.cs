/*
 * Tests RepeatCheck, which says whether a value is stored in a column; a missing table gives
 * false, not an exception.
 */
using System.Data;
using Xunit;

namespace MTeScaleServer.DatabaseManager.Tests
{
    public class RepeatCheckTests : TestRecordsTable
    {
        [Fact]
        public void RepeatCheckFindsStoredValues()
        {
            Store("5", "pear");

            Assert.True(_connection.RepeatCheck("TestRecords", "SequenceNumber", "5"));
            Assert.False(_connection.RepeatCheck("TestRecords", "SequenceNumber", "6"));
        }

        [Fact]
        public void RepeatCheckReopensTheConnection()
        {
            Store("5", "pear");

            Assert.False(_connection.RepeatCheck("NoSuchTable", "SequenceNumber", "5"));
            // A failed query leaves the connection open.
            Assert.Equal(ConnectionState.Open, _connection.State);

            _connection.ConnectionClose();
            // Even after an explicit close, the check still finds the stored value.
            Assert.True(_connection.RepeatCheck("TestRecords", "SequenceNumber", "5"));
        }
    }
}
