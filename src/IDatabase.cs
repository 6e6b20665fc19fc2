using System.Data;
using MTeScaleServer.Utility;

namespace MTeScaleServer.DatabaseManager
{
    /// <summary>
    /// The database object that receives every record and routes it by scale type.
    /// </summary>
    public interface IDatabase
    {
        bool InsertData(IStruct recvData, string sequenceNumber, string scaleType, ref string display);
        ConnectionState State { get; }
    }
}
