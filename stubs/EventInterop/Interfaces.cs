// Stand-in for the interfaces of Microsoft.Exchange.Transport.EventInterop, the interop of the IIS
// SMTP / Exchange 2003 message object (mailmsg) and of its submission event, with the members that
// Exchange2003Message, its EventWrappers and the OnArrival sink call. MailMsg implements them over a
// received mail; stubs/SmtpService hands it to the sink. Written from those callers.
using System;
using System.Text;

namespace Microsoft.Exchange.Transport.EventInterop
{
    /// <summary>
    /// The properties (by IMMPID number) and the content of a message. A string property is held as
    /// its Latin-1 bytes with a closing 0 byte, a DWORD as 4 little-endian bytes. Reading a property
    /// that is not set throws a COMException with HResult MailMsg.PropNotFound.
    /// </summary>
    public interface IMailMsgProperties
    {
        void PutProperty(uint dwPropID, uint cbLength, byte[] pbValue);

        /// <summary>
        /// Copies the value into pbValue and gives its length in pcbLength; when cbLength is too
        /// small, pcbLength is set and a COMException (HResult MailMsg.BufferTooSmall) is thrown.
        /// </summary>
        void GetProperty(uint dwPropID, uint cbLength, out uint pcbLength, byte[] pbValue);

        /// <summary>
        /// Persists the changes; the message is held in memory, so they are in effect at once.
        /// </summary>
        void Commit(object pNotify);

        void GetContentSize(out uint pdwSize, object pNotify);

        /// <summary>
        /// Cuts or extends (with 0 bytes) the content to dwSize bytes.
        /// </summary>
        void SetContentSize(uint dwSize, object pNotify);

        /// <summary>
        /// Copies up to dwLength bytes from dwOffset into the buffer at pbBlock; reading from
        /// beyond the end throws EndOfStreamException.
        /// </summary>
        void ReadContent(uint dwOffset, uint dwLength, out uint pdwLength, IntPtr pbBlock, object pNotify);

        void WriteContent(uint dwOffset, uint dwLength, out uint pdwLength, byte[] pbBlock, object pNotify);

        /// <summary>
        /// A copy of the message (content and properties) with an empty recipient list, and the
        /// list to fill for it and to write with its WriteList.
        /// </summary>
        void ForkForRecipients(out MailMsg ppNewMessage, out IMailMsgRecipientsAdd ppRecipients);

        /// <summary>
        /// Binds a fork to the content and properties of the message it was forked from.
        /// </summary>
        void RebindAfterFork(MailMsg pOriginalMsg, object pStoreDriver);
    }

    /// <summary>
    /// A recipient list, read by index.
    /// </summary>
    public interface IMailMsgRecipientsBase
    {
        void Count(out uint pdwCount);

        /// <summary>
        /// The name dwWhichName of recipient dwIndex into pszName (cchLength characters at most,
        /// the closing 0 included); name 0 is the SMTP address, the only one a recipient here has.
        /// </summary>
        void Item(uint dwIndex, uint dwWhichName, uint cchLength, StringBuilder pszName);
    }

    /// <summary>
    /// A new recipient list, filled before the message's WriteList makes it the message's own.
    /// </summary>
    public interface IMailMsgRecipientsAdd : IMailMsgRecipientsBase
    {
        void AddSMTPRecipient(string pszSmtpAddress, out uint pdwNewIndex);
    }

    /// <summary>
    /// The recipient list of a message.
    /// </summary>
    public interface IMailMsgRecipients : IMailMsgRecipientsBase
    {
        void AllocNewList(out IMailMsgRecipientsAdd ppNewList);

        void WriteList(IMailMsgRecipientsAdd pNewList);
    }

    public interface IMailMsgPropertyManagement
    {
        /// <summary>
        /// The first of cCount property numbers kept for rguid on this message: the same range for
        /// the same GUID on every call.
        /// </summary>
        void AllocPropIDRange(ref Guid rguid, uint cCount, out uint pdwStart);
    }

    /// <summary>
    /// The sink of the submission event, which an OnArrival binding of IIS SMTP fires when a mail has
    /// arrived: the sink reads and changes pIMailMsg (its status, recipients, content) before the
    /// service delivers it. The stand-in calls it synchronously, pINotify is null.
    /// </summary>
    public interface IMailTransportSubmission
    {
        void OnMessageSubmission(MailMsg pIMailMsg, object pINotify, IntPtr pvNotifyContext);
    }
}
