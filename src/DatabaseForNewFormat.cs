/*
 * Database class for the new schema layout. Once the base constructor has opened a connection, it
 * scans every registered assembly for direct, non-abstract subclasses of AbstractNewFormatTable.
 * It builds each one with the shared connection and registers it under "newformat" plus its
 * lowercased scale type. InsertData forwards a record to the table registered for its scale type.
 */
using System;
using System.Reflection;
using System.Data;
using MTeScaleServer.Utility;
using PRIRONOR.Framework.LogManager;

namespace MTeScaleServer.DatabaseManager
{
    public class DatabaseForNewFormat : AbstractDatabase
    {
        public DatabaseForNewFormat():base()
        {
            // If the connection did not open, no tables are registered and every InsertData call
            // throws KeyNotFoundException.
            if (_dbConnection.State != ConnectionState.Open)
                return;
            
            foreach (Assembly assembly in ApplicationSettings.Instance.AssemblyList.Values)
            {
                try
                {
                    Type[] types = assembly.GetTypes();

                    foreach (Type type in types)
                    {

                        if (type.IsClass && !type.IsAbstract && type.BaseType == typeof(AbstractNewFormatTable))
                        {
                            AbstractNewFormatTable table = (AbstractNewFormatTable)assembly.CreateInstance(type.FullName, false, BindingFlags.Default, null, new object[] { _dbConnection }, null, null);

                            // When two tables share a scale type, the first one found is kept and
                            // the other instance is dropped.
                            if (!_tableList.ContainsKey("newformat" + table.ScaleType.ToLower()))
                                _tableList.Add("newformat" + table.ScaleType.ToLower(), table);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failing assembly is logged and skipped, and scanning goes on with the next
                    // one.
                    MTLogger.WriteLog(ex.Message, ex, LogLevel.LOG_LEVEL_ERROR);
                }
            }
        }

        #region IDatabase Members

        public override bool InsertData(Utility.IStruct recvData, string sequenceNumber, string scaleType, ref string display)
        {
            // Both sides are lowercased, so scale type "I15" finds key "newformati15".
            return _tableList["newformat" + scaleType.ToLower()].InsertData(recvData, sequenceNumber, ref display);
        }
        #endregion
    }
}
