/*
 * Base class for new-format tables that holds the shared connection; DatabaseForNewFormat builds
 * its direct, non-abstract subclasses by reflection and passes that connection in.
 */
using System.Data.Common;
using MTeScaleServer.Utility;

namespace MTeScaleServer.DatabaseManager
{
    public abstract class AbstractNewFormatTable : AbstractDataTable
    {
        protected IDBConnection _dbConnection=null;
        protected DbDataAdapter _dbDataAdapter = null;
        protected abstract DbDataAdapter GetDbDataAdapter();

        public AbstractNewFormatTable(IDBConnection dbConnection) : base()
        {
            _dbConnection = dbConnection;
        }
    }
}
