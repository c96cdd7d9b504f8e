// Stand-in for Outlook's mail items, folders, store and selection over a mailbox folder of .eml
// files: each subfolder is a mail folder, each .eml file a mail; a mail's EntryID is its path
// relative to the mailbox folder, whose full path is the StoreID.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MimeKit;
using MimeKit.Utils;
using Ms = Microsoft.Office.Interop.Outlook;

namespace Outlook
{
    /// <summary>
    /// A mail: its file and the headers the mail list shows. Read state is the mbox "Status"
    /// header (R = read).
    /// </summary>
    class Mail : Ms.MailItem
    {
        public Mail(string pMailbox, string pPath)
        {
            Mailbox = pMailbox;
            FullPath = pPath;
            HeaderList headers = HeaderList.Load(pPath);
            From = headers[HeaderId.From] ?? string.Empty;
            Subject = headers[HeaderId.Subject] ?? string.Empty;
            DateTimeOffset date;
            Received = DateUtils.TryParse(headers[HeaderId.Date] ?? string.Empty, out date) ? date.LocalDateTime : File.GetLastWriteTime(pPath);
            Unread = (headers["Status"] ?? string.Empty).IndexOf('R') < 0;
        }

        public string Mailbox { get; private set; }

        public string FullPath { get; private set; }

        public string From { get; private set; }

        public string Subject { get; private set; }

        public DateTime Received { get; private set; }

        public bool Unread { get; private set; }

        public string EntryID
        {
            get { return FullPath.Substring(Mailbox.Length + 1); }
        }
    }

    class MailFolder : Ms.MAPIFolder, Ms.Store
    {
        public MailFolder(string pMailbox, string pPath)
        {
            Mailbox = pMailbox;
            FullPath = pPath;
        }

        public string Mailbox { get; private set; }

        public string FullPath { get; private set; }

        public Ms.Store Store
        {
            get { return this; }
        }

        public string StoreID
        {
            get { return Mailbox; }
        }
    }

    class MailSelection : Ms.Selection
    {
        private readonly List<Mail> m_Mails;

        public MailSelection(List<Mail> pMails)
        {
            m_Mails = pMails;
        }

        public int Count
        {
            get { return m_Mails.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_Mails.GetEnumerator();
        }
    }
}
