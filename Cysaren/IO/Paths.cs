using System;

namespace Cysaren.IO
{
    public static class Paths
    {
        public enum SpecialFolder
        {
            ProgramFiles
        }

        public static string GetFolderPath(SpecialFolder pFolder)
        {
            return Environment.GetFolderPath((Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), pFolder.ToString()));
        }
    }
}
