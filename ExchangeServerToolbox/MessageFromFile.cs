/*
 * Wraps a mail file as a message the processing code can handle. The constructor reads the file,
 * converts it to RFC 822, keeps the bytes and extracts the header once. Sender, subject, message
 * ID and remote IP are parsed from that header on each access, while recipients are collected once
 * from To, Cc and Bcc. Status, spam values and custom properties start empty and only record what
 * later processing sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExtensionMethods;
using Cysaren.Net;
using Cysaren.Utils;

namespace Cysaren.ExchangeServerToolbox
{
    /// <summary>
    /// A mail read from an .eml (or .msg) file, converted to RFC 822, to be processed as if it had just arrived: its
    /// sender is the first address of From, its recipients those of To, Cc and Bcc, its remote IP
    /// the address of its first Received header. The results of the processing are kept in it.
    /// </summary>
    public class MessageFromFile : RemotingObject, IExchangeMessage
    {
        /// <summary>
        /// A match is an @ with a run on each side containing no whitespace, angle brackets,
        /// commas, semicolons or quotes. For a From of the form Name &lt;address&gt; it therefore
        /// picks only the address.
        /// </summary>
        private static readonly Regex Address = new Regex(@"[^\s<>,;:""]+@[^\s<>,;""]+");
        private readonly string m_FileName;
        private readonly string m_Header;
        private readonly Dictionary<string, string> m_CustomProperties = new Dictionary<string, string>();
        private byte[] m_Content;

        public MessageFromFile(string pFileName)
        {
            m_FileName = pFileName;
            using (FileStream file = File.OpenRead(pFileName))
                m_Content = ESTUtils.ConvertToRFC822(file).ToArray();
            // The header is taken from the converted bytes. SetContentByteArray leaves it as is,
            // so header-based properties keep describing the file's original content.
            m_Header = ESTUtils.GetHeader(new MemoryStream(m_Content));
            // This is the time the file is read, not a date from the header.
            ReceivedTime = DateTime.Now;
            SpamReport = string.Empty;
            CustomSMTPResponse = string.Empty;
            SCLValue = -1;
            MessageStatus = (uint)ExchangeMessageStatus.Unknown;
            SMTPRecipients = new StringCollectionEx();
            foreach (string field in new string[] { "To", "Cc", "Bcc" })
            {
                // Every address in each field is added, in the order To, Cc, Bcc.
                foreach (Match address in Address.Matches(HeaderField(field)))
                    SMTPRecipients.Add(address.Value);
            }
        }

        public string SpamReport { get; set; }

        public string CustomSMTPResponse { get; set; }

        public string SenderAddressSMTP
        {
            // The first address in From, or an empty string when there is none.
            get { return Address.Match(HeaderField("From")).Value; }
        }

        public string Rfc822MsgSubject
        {
            get { return MailHelpers.DecodeHeaderValue(HeaderField("Subject")); }
        }

        public DateTime ReceivedTime { get; private set; }

        public ExchangeMessageClass MessageClass
        {
            get { return ExchangeMessageClass.IPM_Note; }
        }

        public string MessageID
        {
            get { return HeaderField("Message-ID"); }
        }

        public string RemoteIp
        {
            // Takes the bracketed address from the first Received value. Hex digits, dots and
            // colons cover both IPv4 and IPv6, and the result is empty when nothing matches.
            get { return Regex.Match(HeaderField("Received"), @"\[([0-9A-Fa-f.:]+)\]").Groups[1].Value; }
        }

        public string CallerInfo
        {
            get { return "file:" + m_FileName; }
        }

        public byte[] ContentByteArray
        {
            get { return m_Content; }
        }

        public void SetContentByteArray(byte[] pMailContent, int pActualLength)
        {
            // Only the first pActualLength bytes are kept.
            m_Content = new byte[pActualLength];
            Array.Copy(pMailContent, m_Content, pActualLength);
        }

        public long InternalSize
        {
            get { return m_Content.Length; }
        }

        public StringCollectionEx SMTPRecipients { get; set; }

        public uint MessageStatus { get; set; }

        public int SCLValue { get; set; }

        public void AddRCPT(string[] pRCPT, bool pKeepOriginalRCPT)
        {
            // With pKeepOriginalRCPT false, the new recipients replace the old ones.
            if (!pKeepOriginalRCPT)
                SMTPRecipients.Clear();
            SMTPRecipients.AddRange(pRCPT);
        }

        public void SetCustomProperty(string pName, string pValue)
        {
            m_CustomProperties[pName] = pValue;
        }

        public bool ContainsCustomProperty(string pName, string pValue)
        {
            string value;
            // True only when the name is set and its value equals pValue exactly.
            return m_CustomProperties.TryGetValue(pName, out value) && value == pValue;
        }

        public byte[] ConvertToRFC822(byte[] pContent, int pActualLength, MailDirection pMailDirection)
        {
            // Converts only the given bytes; the mail's own content is not touched.
            return ESTUtils.ConvertToRFC822(new MemoryStream(pContent, 0, pActualLength)).ToArray();
        }

        /// <summary>
        /// The first value of the header field pName, unfolded; empty when there is none.
        /// </summary>
        private string HeaderField(string pName)
        {
            StringCollectionEx values = MailHelpers.GetHeaderFieldValues(m_Header, pName);
            // Removes the line breaks of a folded value but keeps the whitespace that started each
            // continuation line.
            return values.Count == 0 ? string.Empty : Regex.Replace(values[0], @"\r?\n", string.Empty);
        }
    }
}
