using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using MTeScaleServer.DatabaseManager;
using MTeScaleServer.Utility;

namespace MTeScaleServer.Example
{
    /// <summary>
    /// A record of the bTwin scale type.
    /// </summary>
    public class BTwinRecord : IStruct
    {
        public string PLUCode;
        public decimal Weight;
        public decimal Amount;
    }

    /// <summary>
    /// The table handler of the bTwin scale type, found by DatabaseForNewFormat in this assembly.
    /// </summary>
    public class TradeInfoBTwinTable : AbstractNewFormatTable
    {
        public TradeInfoBTwinTable(IDBConnection dbConnection) : base(dbConnection)
        {
            _tableName = "TradeInfo_bTwin";
            _scaleType = "bTwin";
        }

        protected override DbDataAdapter GetDbDataAdapter()
        {
            return _dbConnection.GetDbDataAdapter(_tableName);
        }

        public override bool InsertData(IStruct recvData, string sequenceNumber, ref string display)
        {
            // A sequence number already stored is a record the scale sent again.
            if (_dbConnection.RepeatCheck(_tableName, "SequenceNumber", sequenceNumber))
            {
                display = "sequence number " + sequenceNumber + " is already stored";
                return false;
            }

            BTwinRecord record = (BTwinRecord)recvData;
            _dbDataAdapter = GetDbDataAdapter();
            DataTable table = new DataTable();
            _dbDataAdapter.Fill(table);
            table.Rows.Add(sequenceNumber, record.PLUCode, record.Weight, record.Amount);
            _dbDataAdapter.Update(table);

            display = WriteCSV(_scaleType, _dbDataAdapter.InsertCommand);
            return true;
        }
    }

    public class Program
    {
        /// <summary>
        /// Reads one record a line from standard input: sequence number, scale type, PLU code,
        /// weight, amount.
        /// </summary>
        public static void Main()
        {
            IDatabase database = DataBaseFactory.CreateDatabase();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] fields = line.Split(',');
                BTwinRecord record = new BTwinRecord
                {
                    PLUCode = fields[2],
                    Weight = decimal.Parse(fields[3], CultureInfo.InvariantCulture),
                    Amount = decimal.Parse(fields[4], CultureInfo.InvariantCulture)
                };
                string display = "";
                bool result = database.InsertData(record, fields[0], fields[1], ref display);
                Console.WriteLine(result + " " + display);
            }
        }
    }
}
