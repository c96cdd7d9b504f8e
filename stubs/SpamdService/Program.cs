// Stand-in for the Windows spamd service program that runs as the service SpamdServiceControl.
// Like it, it reads its settings from the registry when it starts (SpamD.ListeningPort,
// SpamD.Parameters) and runs spamd (SpamD.EXEFileLocation, the stand-in stubs/SpamAssassin over
// Debian's spamd) with them: on 127.0.0.1, as the user debian-spamd, with report_safe 0, a Bayes
// database that spamd can write, and after Debian's configuration the .cf files of
// SpamD.SiteRulesFolder (the product's settings). It replaces itself
// with spamd (same pid), so that stopping the service stops spamd.
using System.Globalization;
using System.Runtime.InteropServices;
using Cysaren.SpamUtils;

namespace SpamdService
{
    static class Program
    {
        [DllImport("libc")]
        private static extern int execv(string pPath, string[] pArguments);

        static int Main()
        {
            string spamd = "exec mono '" + SpamD.EXEFileLocation.Replace('\\', '/') + "' -i 127.0.0.1 -p " + SpamD.ListeningPort.ToString(CultureInfo.InvariantCulture) + " " + SpamD.Parameters
                + " -u debian-spamd -x --cf='report_safe 0' --cf='bayes_path /var/lib/spamassassin/.spamassassin/bayes'"
                + " --cf='include " + SpamD.SiteRulesFolder.Replace('\\', '/') + "'";
            return execv("/bin/sh", new string[] { "sh", "-c", spamd, null });
        }
    }
}
