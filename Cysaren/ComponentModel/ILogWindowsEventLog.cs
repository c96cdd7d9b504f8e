namespace Cysaren.ComponentModel
{
    /// <summary>
    /// A log kept in the Windows event log, which the parts of a job write to.
    /// </summary>
    public interface ILogWindowsEventLog
    {
    }
}
