using System;
using System.Data;
using System.Reflection;
using MTeScaleServer.Utility;
using PRIRONOR.Framework.LogManager;


namespace MTeScaleServer.DatabaseManager
{
    /// <summary>
    /// Builds the table handler map for the old layout; unlike the new-layout class, an exception
    /// from one assembly stops the whole constructor.
    /// </summary>
    public class DatabaseForOldFormat :AbstractDatabase 
    {
        public DatabaseForOldFormat():base()
        {
            // Without an open connection the map stays empty and every insert fails on a missing
            // key.
            if (_dbConnection.State != ConnectionState.Open)
                return;
            
            foreach (Assembly ass in ApplicationSettings.Instance.AssemblyList.Values)
            {
                Type[] types = ass.GetTypes();

                foreach (Type T in types)
                {                   

                    if (T.IsClass && !T.IsAbstract && T.BaseType == typeof(AbstractOldFormatTable))
                    {
                        Assembly ass1 = Assembly.Load(T.Assembly.FullName);
                        string strCls = T.FullName;
                        object[] cls = { _dbConnection };

                        AbstractOldFormatTable tabobject = (AbstractOldFormatTable)ass1.CreateInstance(strCls, false, BindingFlags.Default, null, cls, null, null);

                        // Keys are "oldformat" plus the lower-cased scale type; only the first
                        // handler for a scale type is kept.
                        if (!_tableList.ContainsKey("oldformat" + tabobject.ScaleType.ToLower()))
                            _tableList.Add("oldformat" + tabobject.ScaleType.ToLower(), tabobject);
                    }
                }

            }
        }

 
        #region IDatabase Members
        public override bool InsertData(Utility.IStruct recvData,string sequenceNumber, string scaleType, ref string display)
        {
            // An unregistered scale type throws KeyNotFoundException to the caller.
            return _tableList["oldformat" + scaleType.ToLower()].InsertData(recvData, sequenceNumber, ref display);
        }
        #endregion
    }
}
