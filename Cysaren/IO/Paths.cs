using System;

namespace Cysaren.IO
{
    public static class Paths
    {
        public enum SpecialFolder
        {
            ProgramFiles
        }

        /// <summary>
        /// The special folder; where the system has none (ProgramFiles on Mono), /opt.
        /// </summary>
        public static string GetFolderPath(SpecialFolder pFolder)
        {
            string folder = Environment.GetFolderPath((Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), pFolder.ToString()));
            return folder.Length == 0 ? "/opt" : folder;
        }
    }
}
