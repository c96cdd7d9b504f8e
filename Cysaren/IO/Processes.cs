using System;

namespace Cysaren.IO
{
    public static class Processes
    {
        public static bool Is64BitProcess
        {
            get { return Environment.Is64BitProcess; }
        }
    }
}
