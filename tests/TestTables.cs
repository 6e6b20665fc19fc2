/*
 * Fixtures shared by the database tests: a record type, a new-layout handler that stores the
 * record and returns its CSV line, an old-layout handler that stores nothing, and a base class
 * that rebuilds TestRecords around each test. xUnit makes a new test-class instance per test, so
 * the base constructor and Dispose run before and after every test. Schema statements go through
 * Execute, on a short-lived connection of their own.
 */
using System;
using System.Data;
using System.Data.Common;
using MTeScaleServer.Utility;
using Xunit;

// The tests share one database and the settings singleton.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MTeScaleServer.DatabaseManager.Tests
{
    /// <summary>
    /// Holds only the name; the sequence number is passed apart from the record.
    /// </summary>
    public class TestRecord : IStruct
    {
        public string Name;
    }

    /// <summary>
    /// The tests' new-layout handler: adds the record to TestRecords and returns its CSV copy.
    /// </summary>
    public class TestNewFormatTable : AbstractNewFormatTable
    {
        public TestNewFormatTable(IDBConnection dbConnection) : base(dbConnection)
        {
            _tableName = "TestRecords";
            // The scale type names the CSV file, and records routed as "TESTSCALE" or "testscale"
            // match it.
            _scaleType = "TestScale";
        }

        protected override DbDataAdapter GetDbDataAdapter()
        {
            return _dbConnection.GetDbDataAdapter(_tableName);
        }

        public override bool InsertData(IStruct recvData, string sequenceNumber, ref string display)
        {
            // The fill yields no rows, only the column layout, so the two values added fall into
            // SequenceNumber and Name in that order.
            _dbDataAdapter = GetDbDataAdapter();
            DataTable table = new DataTable();
            _dbDataAdapter.Fill(table);
            table.Rows.Add(sequenceNumber, ((TestRecord)recvData).Name);
            // No repeat check here, so a sequence number stored twice is left to the table's
            // primary key.
            _dbDataAdapter.Update(table);

            // WriteCSV is given the insert command Update has just used; the tests expect
            // "1,apple," from it.
            display = WriteCSV(_scaleType, _dbDataAdapter.InsertCommand);
            return true;
        }
    }

    /// <summary>
    /// The tests' old-layout handler: stores nothing, and says so.
    /// </summary>
    public class TestOldFormatTable : AbstractOldFormatTable
    {
        public TestOldFormatTable(IDBConnection dbConnection) : base(dbConnection)
        {
            _tableName = "TestRecords";
            _scaleType = "TestScale";
        }

        protected override DbDataAdapter GetDbDataAdapter()
        {
            return _dbConnection.GetDbDataAdapter(_tableName);
        }

        public override bool InsertData(IStruct recvData, string sequenceNumber, ref string display)
        {
            // Returns false with a message of its own, so tests can tell this handler got the
            // record.
            display = "old layout " + sequenceNumber;
            return false;
        }
    }

    /// <summary>
    /// Makes the table TestRecords for each test of a class deriving from it, and drops it after.
    /// </summary>
    public abstract class TestRecordsTable : IDisposable
    {
        /// <summary>
        /// Created before the constructor body runs, but it stays closed until the tables are
        /// ready.
        /// </summary>
        protected readonly IDBConnection _connection = DataBaseFactory.CreateDBConnection("ODBC");

        protected TestRecordsTable()
        {
            // Dropped first in case an earlier run left the table; the primary key is needed
            // because a table without one gets no adapter.
            Execute("DROP TABLE IF EXISTS TestRecords",
                "CREATE TABLE TestRecords (SequenceNumber varchar(20) PRIMARY KEY, Name varchar(20))");
            // Opened only after the schema change, which ran on Execute's separate connection.
            _connection.ConnectionOpen();
        }

        public void Dispose()
        {
            // Closed before the drop, which runs on another connection.
            _connection.ConnectionClose();
            Execute("DROP TABLE IF EXISTS TestRecords");
        }

        protected void Store(string sequenceNumber, string name)
        {
            string display = "";
            // The result and display are thrown away; tests check the table itself.
            new TestNewFormatTable(_connection).InsertData(new TestRecord { Name = name }, sequenceNumber, ref display);
        }

        public static void Execute(params string[] statements)
        {
            // A connection of its own, so it works whether the fixture's connection is open or
            // not, and static callers such as LayoutTests can use it.
            IDBConnection connection = DataBaseFactory.CreateDBConnection("ODBC");
            connection.ConnectionOpen();
            foreach (string statement in statements)
            {
                DbCommand command = connection.Connection.CreateCommand();
                command.CommandText = statement;
                // Each statement runs as its own command, in the order given.
                command.ExecuteNonQuery();
            }
            connection.ConnectionClose();
        }
    }
}
