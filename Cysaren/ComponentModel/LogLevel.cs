namespace Cysaren.ComponentModel
{
    /// <summary>
    /// How much a program logs, from nothing but what is always written (Off) to errors and warnings.
    /// </summary>
    public enum LogLevel
    {
        Off,
        MailFlow,
        Detailed,
        Info,
        ErrorsAndWarnings
    }
}
