/*
 * Connection wrapper over OLE DB for a database file. It builds the connection string from the
 * password and the configured Database path, and checks for an existing value with a parameterized
 * query that reconnects after any failure. It also builds command-builder adapters either over an
 * empty result or over every row of a table.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using MTeScaleServer.Utility;
using PRIRONOR.Framework.LogManager;

namespace MTeScaleServer.DatabaseManager
{
    public class DBConnectionForAccess : AbstractDBConnection
    {
        public DBConnectionForAccess()
            : base()
        {
            _dbConnection = new OleDbConnection();
            _state = _dbConnection.State;
        }

        public override bool ConnectionClose()
        {
            return base.ConnectionClose();
        }

        public override bool ConnectionOpen()
        {
            // Data Source takes the Database setting as the file path, and the password becomes
            // the database password; the string is rebuilt on each open, so property changes take
            // effect at the next open.
            string connectStr = "Provider=Microsoft.Jet.OLEDB.4.0;Jet OLEDB:Database Password=" + Password + ";User ID=Admin;Data Source=" + _database;
            _dbConnection.ConnectionString = connectStr;
   
            return base.ConnectionOpen();
        }

        public override bool RepeatCheck(string tableName, string fieldName, object fieldValue)
        {
            try
            {
                // The live connection state is checked, not the cached one; a connection found not
                // open is closed and reopened before the query.
                if (State != ConnectionState.Open)
                {
                    ConnectionClose();
                    MTLogger.WriteLog("Connection ReOpening", LogLevel.LOG_LEVEL_DEBUG);
                    ConnectionOpen();
                    MTLogger.WriteLog("Connection ReOpened", LogLevel.LOG_LEVEL_DEBUG);
                };

                MTLogger.WriteLog("Start Query DB：" + fieldValue.ToString(), LogLevel.LOG_LEVEL_DEBUG);

                bool result = true;
                OleDbCommand cmd = new OleDbCommand();
                // OLE DB binds ? placeholders by position, so the added parameter's name plays no
                // part in matching; the value is sent as its string form.
                cmd.CommandText = "Select * from " + tableName + " where " + fieldName + " = ?";
                cmd.Parameters.AddWithValue("@fieldValue", fieldValue.ToString());
                cmd.Connection = (OleDbConnection)_dbConnection;

                OleDbDataReader reader = cmd.ExecuteReader();
                result = reader.HasRows;

                reader.Close();
                MTLogger.WriteLog("End Query DB：" + fieldValue.ToString(), LogLevel.LOG_LEVEL_DEBUG);

                return result;
            }
            catch (Exception ex)
            {
                MTLogger.WriteLog(ex.Message, ex, LogLevel.LOG_LEVEL_DEBUG);
                // Forcing the cached state to Closed makes the following ConnectionOpen really
                // retry even if Close throws; the caller gets false, the same answer as no match.
                State = ConnectionState.Closed;
                ConnectionClose();
                MTLogger.WriteLog("Connection ReOpening", LogLevel.LOG_LEVEL_DEBUG);
                ConnectionOpen();
                MTLogger.WriteLog("Connection ReOpened", LogLevel.LOG_LEVEL_DEBUG);

                return false;
            }
        }


        public override DbDataAdapter GetDbDataAdapter(string tableName)
        {
            try
            {
                // The always-false condition returns no rows, so filling gives an empty table that
                // carries only the schema, ready for new rows to insert. Update and delete
                // commands need a primary key or unique column; if building any command throws,
                // the method returns null.
                OleDbDataAdapter adapter = new OleDbDataAdapter("Select * from " + tableName + " where 0<>0 ", (OleDbConnection)_dbConnection);
                OleDbCommandBuilder cb = new OleDbCommandBuilder(adapter);

                adapter.InsertCommand = cb.GetInsertCommand();
                adapter.DeleteCommand = cb.GetDeleteCommand();
                adapter.UpdateCommand = cb.GetUpdateCommand();

                return adapter;
            }
            catch (Exception ex)
            {
                MTLogger.WriteLog(ex.Message, ex, LogLevel.LOG_LEVEL_ERROR);
                return null;
            }
        }


        public override DbDataAdapter GetDbDataAdapter_Fill(string tableName)
        {
            try
            {
                // Same command building as above, but every row is selected, so a fill loads the
                // whole table.
                OleDbDataAdapter adapter = new OleDbDataAdapter("Select * from " + tableName, (OleDbConnection)_dbConnection);
                OleDbCommandBuilder cb = new OleDbCommandBuilder(adapter);

                adapter.InsertCommand = cb.GetInsertCommand();
                adapter.DeleteCommand = cb.GetDeleteCommand();
                adapter.UpdateCommand = cb.GetUpdateCommand();

                return adapter;
            }
            catch (Exception ex)
            {
                MTLogger.WriteLog(ex.Message, ex, LogLevel.LOG_LEVEL_ERROR);
                return null;
            }
        }
    }
}
