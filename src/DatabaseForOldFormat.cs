/*
 * Database class for the old schema layout. After the base constructor opens the connection, it
 * registers every direct, non-abstract AbstractOldFormatTable subclass found in the registered
 * assemblies under "oldformat" plus its lowercased scale type. InsertData forwards a record to the
 * table registered for its scale type.
 */
using System;
using System.Data;
using System.Reflection;
using MTeScaleServer.Utility;
using PRIRONOR.Framework.LogManager;


namespace MTeScaleServer.DatabaseManager
{
    public class DatabaseForOldFormat :AbstractDatabase 
    {
        public DatabaseForOldFormat():base()
        {
            // If the connection did not open, no tables are registered and every InsertData call
            // throws KeyNotFoundException.
            if (_dbConnection.State != ConnectionState.Open)
                return;
            
            foreach (Assembly assembly in ApplicationSettings.Instance.AssemblyList.Values)
            {
                // This scan has no try/catch, so an exception from GetTypes or from a table
                // constructor leaves this constructor.
                Type[] types = assembly.GetTypes();

                foreach (Type type in types)
                {                   

                    if (type.IsClass && !type.IsAbstract && type.BaseType == typeof(AbstractOldFormatTable))
                    {
                        AbstractOldFormatTable table = (AbstractOldFormatTable)assembly.CreateInstance(type.FullName, false, BindingFlags.Default, null, new object[] { _dbConnection }, null, null);

                        // When two tables share a scale type, the first one found is kept.
                        if (!_tableList.ContainsKey("oldformat" + table.ScaleType.ToLower()))
                            _tableList.Add("oldformat" + table.ScaleType.ToLower(), table);
                    }
                }

            }
        }

 
        #region IDatabase Members
        public override bool InsertData(Utility.IStruct recvData,string sequenceNumber, string scaleType, ref string display)
        {
            // Both sides are lowercased, so scale type "I15" finds key "oldformati15".
            return _tableList["oldformat" + scaleType.ToLower()].InsertData(recvData, sequenceNumber, ref display);
        }
        #endregion
    }
}
