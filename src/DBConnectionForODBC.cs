/*
 * Connection wrapper over ODBC. The Database setting names the data source, and the user name and
 * password are passed with it. RepeatCheck runs a parameterized existence query and reconnects
 * after any failure. The two adapter builders derive insert, update and delete commands from a
 * select over an empty result or over every row.
 */
using System;
using System.Linq;
using System.Data.Odbc;
using MTeScaleServer.Utility;
using PRIRONOR.Framework.LogManager;
using System.Data;
using System.Data.Common;


namespace MTeScaleServer.DatabaseManager
{
    public class DBConnectionForODBC :AbstractDBConnection
    {
        public DBConnectionForODBC(): base()
        {
            _dbConnection = new OdbcConnection();
            _state=_dbConnection.State;
        }

        public override bool ConnectionClose()
        {
            return base.ConnectionClose();
        }

        public override bool ConnectionOpen()
        {
            // The Database setting is used as the DSN name, not a file path or catalog; the string
            // is rebuilt on each open before the shared retry loop runs.
            string connectStr = "DSN=" + Database + ";UID=" + UserName + ";PWD=" + Password;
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
                OdbcCommand cmd = new OdbcCommand();
                // ODBC binds ? placeholders by position, so the parameter's name is not matched;
                // the value is compared in its string form.
                cmd.CommandText = "Select * from " + tableName + " where " + fieldName + " = ?";
                cmd.Parameters.AddWithValue("@fieldValue", fieldValue.ToString());
                cmd.Connection = (OdbcConnection)_dbConnection;

                OdbcDataReader reader = cmd.ExecuteReader();
                result = reader.HasRows;

                reader.Close();
                MTLogger.WriteLog("End Query DB：" + fieldValue.ToString(), LogLevel.LOG_LEVEL_DEBUG);

                return result;
            }
            catch (Exception ex)
            {
                MTLogger.WriteLog(ex.Message, ex, LogLevel.LOG_LEVEL_DEBUG);
                // Forcing the cached state to Closed makes the following ConnectionOpen really
                // retry even if Close throws; the caller gets false, as it would for no match.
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
                // The always-false condition returns no rows, so a fill gives an empty table with
                // only the schema. Update and delete commands need a primary key or unique column;
                // if building any command throws, the method returns null.
                OdbcDataAdapter adapter = new OdbcDataAdapter("Select * from " + tableName + " where 0<>0 ", (OdbcConnection)_dbConnection);
                OdbcCommandBuilder cb = new OdbcCommandBuilder(adapter);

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
                // Every row is selected here, so a fill loads the whole table; failures are logged
                // and give null.
                OdbcDataAdapter adapter = new OdbcDataAdapter("Select * from " + tableName, (OdbcConnection)_dbConnection);
                OdbcCommandBuilder cb = new OdbcCommandBuilder(adapter);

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
