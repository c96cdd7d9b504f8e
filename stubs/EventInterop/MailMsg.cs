// Stand-in for the MailMsg class of Microsoft.Exchange.Transport.EventInterop (the IIS SMTP message
// object): a message held in memory, its content, its properties by IMMPID number, its recipient
// list and its allocated property ranges. Written from the calls of Exchange2003Message and of
// stubs/SmtpService, which fills one for each received mail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Exchange.Transport.EventInterop
{
    public class MailMsg : IMailMsgProperties, IMailMsgRecipients, IMailMsgPropertyManagement
    {
        /// <summary>
        /// HResult of reading a property that is not set.
        /// </summary>
        public const int PropNotFound = unchecked((int)0x800300FD);

        /// <summary>
        /// HResult of a buffer too small for the value (ERROR_INSUFFICIENT_BUFFER).
        /// </summary>
        public const int BufferTooSmall = unchecked((int)0x8007007A);

        /// <summary>
        /// First number given out by AllocPropIDRange, above the fixed IMMPID numbers.
        /// </summary>
        const uint cFirstAllocatedPropId = 0x10000;

        private MemoryStream m_Content = new MemoryStream();
        private Dictionary<uint, byte[]> m_Properties = new Dictionary<uint, byte[]>();
        private Dictionary<Guid, uint> m_PropIdRanges = new Dictionary<Guid, uint>();
        private uint m_NextPropId = cFirstAllocatedPropId;
        private RecipientList m_Recipients = new RecipientList();

        #region IMailMsgProperties
        public void PutProperty(uint dwPropID, uint cbLength, byte[] pbValue)
        {
            byte[] value = new byte[cbLength];
            Array.Copy(pbValue, value, cbLength);
            lock (m_Properties) m_Properties[dwPropID] = value;
        }

        public void GetProperty(uint dwPropID, uint cbLength, out uint pcbLength, byte[] pbValue)
        {
            byte[] value;
            lock (m_Properties)
                if (!m_Properties.TryGetValue(dwPropID, out value))
                    throw new COMException("Property " + dwPropID + " is not set.", PropNotFound);
            pcbLength = (uint)value.Length;
            if (cbLength < value.Length)
                throw new COMException("The buffer is too small for property " + dwPropID + ".", BufferTooSmall);
            Array.Copy(value, pbValue, value.Length);
        }

        /// <summary>
        /// Commit does nothing in this stub: nothing is written to any store, unlike
        /// IMailMsgProperties::Commit in the IIS SMTP service, which commits the message to its
        /// store.
        /// </summary>
        public void Commit(object pNotify)
        {
        }

        public void GetContentSize(out uint pdwSize, object pNotify)
        {
            lock (m_Content) pdwSize = (uint)m_Content.Length;
        }

        public void SetContentSize(uint dwSize, object pNotify)
        {
            lock (m_Content) m_Content.SetLength(dwSize);
        }

        public void ReadContent(uint dwOffset, uint dwLength, out uint pdwLength, IntPtr pbBlock, object pNotify)
        {
            lock (m_Content)
            {
                if (dwOffset > m_Content.Length)
                    throw new EndOfStreamException();
                pdwLength = (uint)Math.Min(dwLength, m_Content.Length - dwOffset);
                Marshal.Copy(m_Content.GetBuffer(), (int)dwOffset, pbBlock, (int)pdwLength);
            }
        }

        public void WriteContent(uint dwOffset, uint dwLength, out uint pdwLength, byte[] pbBlock, object pNotify)
        {
            lock (m_Content)
            {
                m_Content.Position = dwOffset;
                m_Content.Write(pbBlock, 0, (int)dwLength);
                pdwLength = dwLength;
            }
        }

        public void ForkForRecipients(out MailMsg ppNewMessage, out IMailMsgRecipientsAdd ppRecipients)
        {
            ppNewMessage = new MailMsg();
            ppNewMessage.RebindAfterFork(this, null);
            ppRecipients = new RecipientList();
        }

        public void RebindAfterFork(MailMsg pOriginalMsg, object pStoreDriver)
        {
            byte[] content;
            lock (pOriginalMsg.m_Content) content = pOriginalMsg.m_Content.ToArray();
            m_Content = new MemoryStream();
            m_Content.Write(content, 0, content.Length);
            lock (pOriginalMsg.m_Properties) m_Properties = new Dictionary<uint, byte[]>(pOriginalMsg.m_Properties);
            m_PropIdRanges = new Dictionary<Guid, uint>(pOriginalMsg.m_PropIdRanges);
            m_NextPropId = pOriginalMsg.m_NextPropId;
        }
        #endregion

        #region IMailMsgRecipients
        public void Count(out uint pdwCount)
        {
            m_Recipients.Count(out pdwCount);
        }

        public void Item(uint dwIndex, uint dwWhichName, uint cchLength, StringBuilder pszName)
        {
            m_Recipients.Item(dwIndex, dwWhichName, cchLength, pszName);
        }

        public void AllocNewList(out IMailMsgRecipientsAdd ppNewList)
        {
            ppNewList = new RecipientList();
        }

        public void WriteList(IMailMsgRecipientsAdd pNewList)
        {
            m_Recipients = (RecipientList)pNewList;
        }
        #endregion

        public void AllocPropIDRange(ref Guid rguid, uint cCount, out uint pdwStart)
        {
            lock (m_PropIdRanges)
            {
                if (!m_PropIdRanges.TryGetValue(rguid, out pdwStart))
                {
                    pdwStart = m_NextPropId;
                    m_PropIdRanges[rguid] = pdwStart;
                    m_NextPropId += cCount;
                }
            }
        }

        /// <summary>
        /// The SMTP addresses of a recipient list.
        /// </summary>
        private class RecipientList : IMailMsgRecipientsAdd
        {
            private readonly List<string> m_Addresses = new List<string>();

            public void Count(out uint pdwCount)
            {
                lock (m_Addresses) pdwCount = (uint)m_Addresses.Count;
            }

            public void Item(uint dwIndex, uint dwWhichName, uint cchLength, StringBuilder pszName)
            {
                string name;
                lock (m_Addresses)
                {
                    if (dwIndex >= m_Addresses.Count || dwWhichName != 0)
                        throw new ArgumentOutOfRangeException(dwIndex >= m_Addresses.Count ? "dwIndex" : "dwWhichName");
                    name = m_Addresses[(int)dwIndex];
                }
                if (cchLength <= name.Length)
                    throw new COMException("The buffer is too small for the recipient's name.", BufferTooSmall);
                pszName.Clear().Append(name);
            }

            public void AddSMTPRecipient(string pszSmtpAddress, out uint pdwNewIndex)
            {
                lock (m_Addresses)
                {
                    pdwNewIndex = (uint)m_Addresses.Count;
                    m_Addresses.Add(pszSmtpAddress);
                }
            }
        }
    }
}
