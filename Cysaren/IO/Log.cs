using System.Diagnostics;
using System.Globalization;

namespace Cysaren.IO
{
    /// <summary>
    /// The program's trace log over System.Diagnostics.Trace: errors, warnings and infos are written
    /// from level Info on, detailed lines only at level Detailed; level None writes nothing.
    /// </summary>
    public static class Log
    {
        public static TraceLogLevel CurrentLogLevel { get; set; }

        public static void LogError(string pMessage)
        {
            if (CurrentLogLevel >= TraceLogLevel.Info)
                Trace.TraceError(pMessage);
        }

        public static void LogWarning(string pMessage)
        {
            if (CurrentLogLevel >= TraceLogLevel.Info)
                Trace.TraceWarning(pMessage);
        }

        public static void LogInfoFormat(string pFormat, params object[] pArgs)
        {
            if (CurrentLogLevel >= TraceLogLevel.Info)
                Trace.TraceInformation(string.Format(CultureInfo.CurrentCulture, pFormat, pArgs));
        }

        public static void LogDetailed(string pMessage)
        {
            if (CurrentLogLevel >= TraceLogLevel.Detailed)
                Trace.WriteLine(pMessage);
        }

        public static void LogDetailedFormat(string pFormat, params object[] pArgs)
        {
            LogDetailed(string.Format(CultureInfo.CurrentCulture, pFormat, pArgs));
        }
    }
}
