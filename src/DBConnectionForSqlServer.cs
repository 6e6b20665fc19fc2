/*
 * Connection wrapper over SqlClient. It builds a connection string from the user name, password,
 * database and data source, with a fixed connect timeout. RepeatCheck looks for an existing value
 * with a named parameter and reconnects after any failure. The two adapter builders derive insert,
 * update and delete commands from a select over an empty result or over every row.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using MTeScaleServer.Utility;
using PRIRONOR.Framework.LogManager;
using System.Data;
using System.Data.Common;
using System.Threading;


namespace MTeScaleServer.DatabaseManager
{
    public class DBConnectionForSqlServer : AbstractDBConnection
    {
        public DBConnectionForSqlServer()
            : base()
        {
            _dbConnection = new SqlConnection();
            _state = _dbConnection.State;
        }

    
        public override bool ConnectionClose()
        {
            return base.ConnectionClose();
        }

        public override bool ConnectionOpen()
        {
            string connectStr = "user id=" + UserName + ";password=" + Password + ";";
            connectStr += "Database=" + Database + ";";
            connectStr += "Data Source=" + DataSource + ";";
            // The timeout bounds each attempt of the shared retry loop, so five attempts that time
            // out take about 80 seconds in total (5 × 15 s plus 5 × 1 s of sleep).
            connectStr += "Connect Timeout=15";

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
                SqlCommand cmd = new SqlCommand();
                // SqlClient matches parameters by name, so the placeholder and the added parameter
                // must both be @fieldValue; the value is compared in its string form.
                cmd.CommandText = "Select * from " + tableName + " where " + fieldName + " = @fieldValue";
                cmd.Parameters.AddWithValue("@fieldValue", fieldValue.ToString());
                cmd.Connection = (SqlConnection)_dbConnection;

                SqlDataReader reader = cmd.ExecuteReader();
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
                SqlDataAdapter adapter = new SqlDataAdapter("Select * from " + tableName +" where 0<>0 ", (SqlConnection)_dbConnection);
                SqlCommandBuilder cb = new SqlCommandBuilder(adapter);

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
                SqlDataAdapter adapter = new SqlDataAdapter("Select * from " + tableName, (SqlConnection)_dbConnection);
                SqlCommandBuilder cb = new SqlCommandBuilder(adapter);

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
