namespace Cysaren.IO
{
    /// <summary>
    /// How much Log writes: each level adds to the one before it.
    /// </summary>
    public enum TraceLogLevel
    {
        None,
        Info,
        Debug,
        Detailed
    }
}
