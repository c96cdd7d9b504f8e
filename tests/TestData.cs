/*
 * Finds the repository's tests/Data folder from the test assembly's location, reads files in it,
 * and builds mails that spamd has not seen before.
 */
using System;
using System.IO;

namespace Cysaren.Tests
{
    static class TestData
    {
        public static string Folder
        {
            // The folder is one level above the assembly's directory, under tests/Data.
            get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(TestData).Assembly.CodeBase).LocalPath), "..", "tests", "Data"); }
        }

        public static string PathOf(string pName)
        {
            return Path.GetFullPath(Path.Combine(Folder, pName));
        }

        public static string Read(string pName)
        {
            return File.ReadAllText(PathOf(pName));
        }

        /// <summary>
        /// A mail spamd has not seen yet, so Bayes learns it.
        /// </summary>
        public static string NewMail()
        {
            // Three separate Guids make the subject, Message-ID and body unique, so every call
            // gives a mail Bayes has not yet learned.
            return "From: erin@example.org\r\nTo: frank@example.com\r\nSubject: offer " + Guid.NewGuid() + "\r\nMessage-ID: <" + Guid.NewGuid() + "@example.org>\r\n\r\nCheap watches " + Guid.NewGuid().ToString("N") + " and pills, order today.\r\n";
        }
    }
}
