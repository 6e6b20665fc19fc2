/*
 * Base class for the format-specific databases: its constructor creates a connection of the
 * configured provider type through the factory, tries to open it and caches the resulting state.
 * It also prepares an empty scale-type-to-table map that derived constructors fill and InsertData
 * reads.
 */
using System.Collections.Generic;
using System.Data;
using MTeScaleServer.Utility;

namespace MTeScaleServer.DatabaseManager
{
    public abstract class AbstractDatabase : IDatabase
    {
        protected IDBConnection _dbConnection;
        protected Dictionary<string, IDataTable> _tableList;
        protected ConnectionState _state;

        public AbstractDatabase()
        {
            _dbConnection = DataBaseFactory.CreateDBConnection(ApplicationSettings.Instance.AppSettings.ProviderName);
            _dbConnection.ConnectionOpen();
            _state = _dbConnection.State;

            _tableList = new Dictionary<string, IDataTable>();
        }

        #region IDatabase Members

        public abstract bool InsertData(IStruct recvData,string sequenceNumber, string scaleType, ref string display);
        #endregion

        #region IDatabase Members

        public ConnectionState State
        {
            get { return _state; }
        }

        #endregion
    }
}
