/*
 * Keeps archived mails as .eml files in folders named from a path template, each with an optional
 * .sig signature beside it. Store sets each file's last write time to the mail's received time,
 * and Mails reads that time back as the receive date. The file time is therefore the only record
 * of when a mail arrived. Search, Find and GetMail all scan every .eml file below the template's
 * fixed part and parse each header anew on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExchangeServerToolbox.MailSafe.SignatorLibrary;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages.Classes;
using Cysaren.ExtensionMethods;
using Cysaren.Net;
using Cysaren.TemplateEngine;

namespace Cysaren.ExchangeServerToolbox.MailSafe.Storages
{
    /// <summary>
    /// The archive as .eml files below the backup path, each dated with the mail's received time.
    /// The path may hold the variables %Year%, %Month%, %Day% and %Direction%.
    /// </summary>
    public class FolderStorage : Storage
    {
        private readonly string m_PathTemplate;

        public FolderStorage(string pPathTemplate)
        {
            m_PathTemplate = pPathTemplate;
        }

        public override string Store(IESTMailMessage pMsg)
        {
            // The template's variables are filled from the received time and direction, so mails
            // of different days or directions land in different folders. CreateDirectory does
            // nothing when the folder already exists.
            string folder = PathVariables(pMsg.ReceivedTime, pMsg.MailDirection).Apply(m_PathTemplate);
            Directory.CreateDirectory(folder);
            // The received time orders the file names, and the GUID keeps apart two mails received
            // in the same second.
            string file = Path.Combine(folder, pMsg.ReceivedTime.ToString("yyyyMMdd-HHmmss") + "-" + Guid.NewGuid().ToString("N") + ".eml");
            byte[] data = pMsg.ContentReaderStream.ToArray();
            File.WriteAllBytes(file, data);
            byte[] signature = Signator.Sign(data);
            // No .sig file is written when Sign gives null.
            if (signature != null)
                File.WriteAllBytes(file + ".sig", signature);
            // The time is set after writing, since writing the file would update it again.
            File.SetLastWriteTime(file, pMsg.ReceivedTime);
            return file;
        }

        /// <summary>
        /// The variables of the backup path for a mail received at pReceivedTime in pDirection.
        /// </summary>
        public static TemplateVariableContext PathVariables(DateTime pReceivedTime, MailDirection pDirection)
        {
            TemplateVariableContext variables = new TemplateVariableContext();
            variables.Add("Year", pReceivedTime.ToString("yyyy"));
            variables.Add("Month", pReceivedTime.ToString("MM"));
            variables.Add("Day", pReceivedTime.ToString("dd"));
            variables.Add("Direction", pDirection.ToString());
            return variables;
        }

        public override bool IsMailinStore(string pMessageId, DateTime pReceivedTime)
        {
            return Find(pMessageId, pReceivedTime) != null;
        }

        public override List<MailSearchResult> Search(SearchObjectList pSearch, int pMaxResults)
        {
            // Every condition must hold; an empty list matches all mails. Matches are sorted
            // newest first, and the first pMaxResults are kept.
            return Mails().Where(m => pSearch.All(s => Meets(m, s))).OrderByDescending(m => m.ReceiveDate).Take(pMaxResults).ToList();
        }

        public override byte[] GetMail(string pMessageId, DateTime pReceivedTime)
        {
            MailSearchResult mail = Find(pMessageId, pReceivedTime);
            return mail == null ? null : File.ReadAllBytes(mail.BackupPath);
        }

        private MailSearchResult Find(string pMessageId, DateTime pReceivedTime)
        {
            // Duration makes the tolerance apply in both directions, and the first matching file
            // found wins.
            return Mails().FirstOrDefault(m => m.MessageId == pMessageId && (m.ReceiveDate - pReceivedTime).Duration() <= cDateTolerance);
        }

        private static bool Meets(MailSearchResult pMail, SearchObject pSearch)
        {
            switch (pSearch.Field)
            {
                case SearchField.Sender:
                    return pSearch.IsIn(pMail.Sender);
                case SearchField.Recipient:
                    return pSearch.IsIn(pMail.Recipients);
                case SearchField.Subject:
                    return pSearch.IsIn(pMail.Subject);
                case SearchField.ReceivedFrom:
                    return pMail.ReceiveDate >= (DateTime)pSearch.SearchValue;
                default:
                    // ReceivedTo, the default case, is an exclusive bound.
                    return pMail.ReceiveDate < (DateTime)pSearch.SearchValue;
            }
        }

        /// <summary>
        /// Every archived mail, read from its file's header.
        /// </summary>
        private IEnumerable<MailSearchResult> Mails()
        {
            // The scan starts at the folder FixedPart returns; when that folder is absent, there
            // are no mails.
            string root = TemplateVariableContext.FixedPart(m_PathTemplate);
            if (!Directory.Exists(root))
                yield break;
            // All subdirectories are searched, so every folder the template can produce is
            // covered. The .sig files don't match the pattern.
            foreach (string file in Directory.EnumerateFiles(root, "*.eml", SearchOption.AllDirectories))
            {
                string header = ReadHeader(file);
                // To and Cc are joined with ;, and an empty one is left out so no stray separator
                // appears.
                yield return new MailSearchResult
                {
                    MessageId = Field(header, "Message-ID"),
                    ReceiveDate = File.GetLastWriteTime(file),
                    Sender = Field(header, "From"),
                    Recipients = string.Join(";", new[] { Field(header, "To"), Field(header, "Cc") }.Where(r => r.Length > 0)),
                    Subject = Field(header, "Subject"),
                    BackupPath = file
                };
            }
        }

        private static string ReadHeader(string pFile)
        {
            StringBuilder header = new StringBuilder();
            using (StreamReader reader = new StreamReader(pFile, StreamExtensions.MailEncoding))
            {
                string line;
                // The header ends at the first empty line or at end of file. Its lines are
                // rejoined with CRLF for the header parser.
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                    header.Append(line).Append("\r\n");
            }
            return header.ToString();
        }

        private static string Field(string pHeader, string pName)
        {
            var values = MailHelpers.GetHeaderFieldValues(pHeader, pName);
            // Only the first occurrence is used, decoded; a missing field gives an empty string.
            return values.Count == 0 ? string.Empty : MailHelpers.DecodeHeaderValue(values[0]);
        }
    }
}
