using MTeScaleServer.Utility;

namespace MTeScaleServer.DatabaseManager
{
    /// <summary>
    /// The handler of one scale type's table.
    /// </summary>
    public interface IDataTable
    {
        bool InsertData(IStruct recvData, string sequenceNumber, ref string display);
        string TableName { get; }
        string ScaleType { get; }
    }
}
