using System;

namespace Cysaren.Utils
{
    /// <summary>
    /// Reads the switches of the running program's command line (/install, /silent, /username=...).
    /// </summary>
    public static class CommandLineParser
    {
        public static bool IsInstallParam
        {
            get { return ContainsParam("/install"); }
        }

        public static bool IsUninstallParam
        {
            get { return ContainsParam("/uninstall"); }
        }

        /// <summary>
        /// True when an argument is pParam, case ignored.
        /// </summary>
        public static bool ContainsParam(string pParam)
        {
            return Array.FindIndex(Environment.GetCommandLineArgs(), 1, a => String.Equals(a, pParam, StringComparison.OrdinalIgnoreCase)) >= 0;
        }

        /// <summary>
        /// The rest of the first argument that starts with pPrefix (e.g. "/username="), or null.
        /// </summary>
        public static string GetParamValue(string pPrefix)
        {
            string param = Array.Find(Environment.GetCommandLineArgs(), a => a.StartsWith(pPrefix, StringComparison.OrdinalIgnoreCase));
            return param == null ? null : param.Substring(pPrefix.Length);
        }
    }
}
