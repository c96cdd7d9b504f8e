// Stand-in for spamd.exe of SpamAssassin for Windows (SpamD.EXEFileLocation): runs Debian's spamd
// with the same arguments, in place of this process (same pid).
using System.Runtime.InteropServices;

namespace SpamAssassin
{
    static class Program
    {
        [DllImport("libc")]
        private static extern int execv(string pPath, string[] pArguments);

        static int Main(string[] pArguments)
        {
            string[] arguments = new string[pArguments.Length + 2];
            arguments[0] = "/usr/sbin/spamd";
            pArguments.CopyTo(arguments, 1);
            return execv(arguments[0], arguments);
        }
    }
}
