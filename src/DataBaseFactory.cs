/*
 * Creates connection and database objects by name through reflection over the database-manager
 * assembly. CreateDatabase without arguments first probes a temporary connection to detect the
 * schema layout, then builds the matching database class.
 */
using System.Reflection;
using MTeScaleServer.Utility;
using PRIRONOR.Framework.LogManager;

namespace MTeScaleServer.DatabaseManager
{
    public class DataBaseFactory
    {
        
        public static IDBConnection CreateDBConnection(string dBConnectionType)
        {
            Assembly assembly = Assembly.Load("MTeScaleServer.DatabaseManager");
            // The type name is matched ignoring case, so a provider setting of "sqlserver" gives
            // DBConnectionForSqlServer; Assembly.CreateInstance returns null when no type matches.
            return (IDBConnection)assembly.CreateInstance("MTeScaleServer.DatabaseManager.DBConnectionFor" + dBConnectionType, true);
        }

        public static IDatabase CreateDatabase(string databaseFormat)
        {
            Assembly assembly = Assembly.Load("MTeScaleServer.DatabaseManager");
            // Unlike the connection lookup, this name match is case-sensitive.
            return (IDatabase)assembly.CreateInstance("MTeScaleServer.DatabaseManager.DatabaseFor" + databaseFormat);
        }

        public static IDatabase CreateDatabase()
        {
            string databaseVersion = GetDatabaseVersion();

            // This can only happen when detection falls back to a configured format that is empty.
            if (databaseVersion == "")
                return null;
            
            Assembly assembly = Assembly.Load("MTeScaleServer.DatabaseManager");
            return (IDatabase)assembly.CreateInstance("MTeScaleServer.DatabaseManager.DatabaseFor" + databaseVersion);
        }

        private static string GetDatabaseVersion()
        {

            // The probe connection is closed once detection is done; when it cannot open, the
            // configured format is used instead.
            IDBConnection tmpDBConn = CreateDBConnection(ApplicationSettings.Instance.AppSettings.ProviderName);
            if (!tmpDBConn.ConnectionOpen())
                return ApplicationSettings.Instance.AppSettings.DatabaseFormat;
            else
            {
                string databaseVersion = tmpDBConn.GetDatabaseVersion();
                tmpDBConn.ConnectionClose();
                return databaseVersion;
            }
        }
    }
}
