namespace Cysaren.ComponentModel
{
    /// <summary>
    /// How much a program writes to its event log: each level also writes what the levels before it
    /// write. An entry written with a level is kept when the chosen level is that level or above.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>Nothing.</summary>
        Off = 0,

        /// <summary>Errors and warnings.</summary>
        ErrorsAndWarnings = 1,

        /// <summary>Also one entry for each mail.</summary>
        MailFlow = 2,

        /// <summary>Also the backup of each mail.</summary>
        Info = 3,

        /// <summary>Everything.</summary>
        Detailed = 4
    }
}
