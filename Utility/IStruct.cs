namespace MTeScaleServer.Utility
{
    /// <summary>
    /// A record received from a scale; each scale type defines its own.
    /// </summary>
    public interface IStruct
    {
    }
}
