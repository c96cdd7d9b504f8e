using System;
using System.Diagnostics;
using System.IO;
using Cysaren.ComponentModel;
using Cysaren.ExchangeServerToolbox;

namespace Cysaren.Tests.Engine
{
    /// <summary>
    /// Test mails as .eml files with their own Message-ID, and their entries in the product's log.
    /// </summary>
    static class EngineMails
    {
        public const string Gtube = "XJS*C4JDBQADN1.NSBN3*2IDNEN*GTUBE-STANDARD-ANTI-UBE-TEST-EMAIL*C.34X";

        /// <summary>
        /// A mail with the EICAR test file attached (the test signature of tests/servers.sh).
        /// </summary>
        public const string Infected = "Content-Type: multipart/mixed; boundary=\"b\"\r\n\r\n--b\r\nContent-Type: text/plain\r\n\r\nSee attachment.\r\n--b\r\n"
            + "Content-Type: application/octet-stream; name=\"eicar.com\"\r\nContent-Disposition: attachment; filename=\"eicar.com\"\r\nContent-Transfer-Encoding: base64\r\n\r\n"
            + "WDVPIVAlQEFQWzRcUFpYNTQoUF4pN0NDKTd9JEVJQ0FSLVNUQU5EQVJELUFOVElWSVJVUy1URVNULUZJTEUhJEgrSCo=\r\n--b--\r\n";

        /// <summary>
        /// Writes a mail to a temporary .eml file; pBody may start with its own header fields and
        /// must then hold the blank line itself. The Message-ID is in pMessageId.
        /// </summary>
        public static string Write(string pBody, out string pMessageId, string pTo = "To: frank@example.com\r\n", string pExtraHeader = "", string pFrom = "erin@example.org")
        {
            pMessageId = "<" + Guid.NewGuid() + "@example.org>";
            string path = Path.Combine(Path.GetTempPath(), "est-" + Guid.NewGuid() + ".eml");
            string separator = pBody.StartsWith("Content-Type", StringComparison.Ordinal) ? string.Empty : "\r\n";
            File.WriteAllText(path, pExtraHeader + "From: " + pFrom + "\r\n" + pTo + "Subject: engine test\r\nMessage-ID: " + pMessageId + "\r\nMIME-Version: 1.0\r\n" + separator + pBody + "\r\n");
            return path;
        }

        /// <summary>
        /// The newest entry of the product's log about the mail pMessageId, read back.
        /// </summary>
        public static ESTMailMessage LogEntryOf(string pMessageId)
        {
            EventLogEntryCollection entries = ESTMailMessage.WindowsEventLog.Entries;
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                if (entries[i].Data != null && entries[i].Data.Length > 0)
                {
                    ESTMailMessage mail = LogObjectAdapterWindowsEventLog.FromEventLogEntry<ESTMailMessage>(entries[i]);
                    if (mail.MessageID == pMessageId)
                        return mail;
                }
            }
            return null;
        }
    }
}
