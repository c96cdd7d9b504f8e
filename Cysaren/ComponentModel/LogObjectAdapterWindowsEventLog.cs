using System;

namespace Cysaren.ComponentModel
{
    /// <summary>
    /// Base of the objects that are written to and read from a Windows event log as its entries.
    /// </summary>
    [Serializable]
    public abstract class LogObjectAdapterWindowsEventLog
    {
    }
}
