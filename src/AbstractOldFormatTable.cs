/*
 * Base class for old-format tables that holds the shared connection; DatabaseForOldFormat builds
 * its direct, non-abstract subclasses by reflection and passes that connection in.
 */
using System.Data.Common;
using MTeScaleServer.Utility;

namespace MTeScaleServer.DatabaseManager
{
    public abstract class AbstractOldFormatTable:AbstractDataTable
    {
        protected IDBConnection _dbConnection=null;
        protected DbDataAdapter _dbDataAdapter = null;
        protected abstract DbDataAdapter GetDbDataAdapter();

        public AbstractOldFormatTable(IDBConnection dbConnection) : base()
        {
            _dbConnection = dbConnection;
        }
    }
}
