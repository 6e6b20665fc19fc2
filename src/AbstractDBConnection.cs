/*
 * Base class for the provider-specific connection wrappers. It copies the credentials and data
 * source from application settings and holds a DbConnection that a derived constructor creates and
 * a derived ConnectionOpen gives a connection string. It also supplies the shared open-with-retry
 * and close logic. A cached _state, refreshed after each open and close, decides whether an open
 * is attempted at all. GetDatabaseVersion reads the open connection's table list to tell which
 * schema layout the database uses, and falls back to the configured format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Threading;
using MTeScaleServer.Utility;
using PRIRONOR.Framework.LogManager;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data.OleDb;

namespace MTeScaleServer.DatabaseManager
{
    public abstract class AbstractDBConnection : IDBConnection
    {
        protected string _userName;
        protected string _password;
        protected string _dataSource;
        protected string _database;
        protected string _providerName;
        /// <summary>
        /// Cached copy of the state, updated by ConnectionOpen, ConnectionClose and the State
        /// setter; the State getter does not read it, so the two can differ.
        /// </summary>
        protected ConnectionState _state;
        /// <summary>
        /// Null until a derived constructor assigns it; the settings copied below are only used
        /// when a derived ConnectionOpen builds the connection string.
        /// </summary>
        protected DbConnection _dbConnection;    
        
        

        /// <summary>
        /// Runs before the derived constructor, so _dbConnection is still null here; the values are
        /// copied once and can be replaced through the properties before the next open.
        /// </summary>
        protected AbstractDBConnection()
        {
            //get database settings from ApplicationSettings
            _userName = ApplicationSettings.Instance.AppSettings.UserName;
            _password = ApplicationSettings.Instance.AppSettings.Password;
            _dataSource = ApplicationSettings.Instance.AppSettings.DataSource;
            _database = ApplicationSettings.Instance.AppSettings.Database;
            _providerName = ApplicationSettings.Instance.AppSettings.ProviderName;
        }

        #region IDBConnection Members
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }

        public string DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                _dataSource = value;
            }

        }

        public string ProviderName
        {
            get
            {
                return _providerName;
            }
            set
            {
                _providerName = value;
            }
        }

        public string Database
        {
            get
            {
                return _database;
            }
            set
            {
                _database = value;
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        /// <summary>
        /// The getter reports the live connection's state, while the setter only changes the cached
        /// _state and logs: a non-Open value is always logged, and Open only when the cached value
        /// differed.
        /// </summary>
        public ConnectionState State
        {
            get
            {
                return _dbConnection.State;
            }
            set
            {
                if (value != ConnectionState.Open)
                {
                    MTLogger.WriteLog("连接状态：" + value.ToString(), LogLevel.LOG_LEVEL_DEBUG);
                }
                else if (_state != value)
                {
                    MTLogger.WriteLog("连接状态：" + _state.ToString() + "变为：" + value.ToString(), LogLevel.LOG_LEVEL_DEBUG);
                }
                _state = value;
            }
        }

        public DbConnection Connection
        {
            get { return _dbConnection; }
        }

        /// <summary>
        /// Tries up to five times, sleeping one second after each failure and swallowing the
        /// exception; a successful Open does not count as a try, and a cached Open state skips the
        /// loop and returns true. Example: five failures in a row cost five seconds of sleep and
        /// return false.
        /// </summary>
        public virtual bool ConnectionOpen()
        {
            int i = 0;
            while (i < 5 && _state != ConnectionState.Open)
            {
                try
                {
                    _dbConnection.Open();
                    _state = _dbConnection.State;
                }
                catch (Exception)
                {
                    i++;
                    Thread.Sleep(1000);
                }
            }

            if (_state != ConnectionState.Open)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Refreshes the cached state from the connection after closing; an exception is logged and
        /// reported as false, and _state keeps its old value.
        /// </summary>
        public virtual bool ConnectionClose()
        {
            try
            {
                _dbConnection.Close();
                _state = _dbConnection.State;
                return true;
            }
            catch (Exception ex)
            {
                MTLogger.WriteLog(ex.Message, ex, LogLevel.LOG_LEVEL_ERROR);
                return false;
            }
        }


        /// <summary>
        /// When the cached state is not Open the configured DatabaseFormat is returned, so callers
        /// must open first to get detection.
        /// </summary>
        public string GetDatabaseVersion()
        {
            if (_state != ConnectionState.Open)
            {
                MTLogger.WriteLog("Database Format:" + ApplicationSettings.Instance.AppSettings.DatabaseFormat, LogLevel.LOG_LEVEL_DEBUG);
                return ApplicationSettings.Instance.AppSettings.DatabaseFormat;
            }
            DataTable schema = _dbConnection.GetSchema("Tables");
            List<string> TablesList = new List<string>();

            // Every name is lowercased, and each expected name below is lowercased too, so the
            // match ignores case.
            foreach (DataRow row in schema.Rows)
            {
                TablesList.Add(row["TABLE_NAME"].ToString().ToLower());
            }

            // The old layout is tested first; TradeInfo_bTwin and TradeInfo_I15 belong to both
            // sets, so a database holding every table of both sets is reported as OldFormat.
            if ((TablesList.Contains("TradeInfo_36Label".ToLower())
                && TablesList.Contains("TradeInfo_36Ticket".ToLower())
                && TablesList.Contains("TradeInfo_bTwin".ToLower())
                && TablesList.Contains("TradeInfo_i15".ToLower())

                ))
            {
                MTLogger.WriteLog("Database Format:OldFormat", LogLevel.LOG_LEVEL_DEBUG);
                return "OldFormat";
            }


            if ((TablesList.Contains("ScaleInfo".ToLower())
                && TablesList.Contains("TradeInfo_BlackEagle".ToLower())
                && TablesList.Contains("TradeInfo_bTwin".ToLower())
                && TablesList.Contains("TradeInfo_I15".ToLower())
                && TablesList.Contains("TradeInfo_I15_SubTotal".ToLower())
                && TablesList.Contains("TradeInfo_I15WANII".ToLower())
                && TablesList.Contains("TradeInfo_RL00".ToLower())
                ))
            {
                MTLogger.WriteLog("Database Format:NewFormat", LogLevel.LOG_LEVEL_DEBUG);
                return "NewFormat";
            }
            // Neither set is fully present, so the configured format string is returned.
            MTLogger.WriteLog("Database Format:" + ApplicationSettings.Instance.AppSettings.DatabaseFormat, LogLevel.LOG_LEVEL_DEBUG);
            return ApplicationSettings.Instance.AppSettings.DatabaseFormat;
        }
        #endregion




        /// <summary>
        /// Per provider, the first adapter selects an empty result that only carries the table's
        /// schema and the second selects every row; both return null on failure. RepeatCheck
        /// returns true when some row's field equals the value.
        /// </summary>
        public abstract DbDataAdapter GetDbDataAdapter(string tableName);
        public abstract DbDataAdapter GetDbDataAdapter_Fill(string tableName);
        public abstract bool RepeatCheck(string tableName, string fieldName, object fieldValue);
    }
}
