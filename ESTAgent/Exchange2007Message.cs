using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

using Cysaren.ComponentModel;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExtensionMethods;
using Cysaren.Net;
using Cysaren.Utils;

using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Smtp;
using Cysaren.ExchangeServerToolbox.Agent.Properties;

namespace Cysaren.ExchangeServerToolbox
{
    /// <summary>
    /// Class used for mail transport through an Exchange Server 
    /// </summary>
    public class Exchange2007Message : RemotingObject, IExchangeMessage, IDisposable
    {
        #region Constants

        /// <summary>
        /// Max attempts to wait until the MailItem is not in use by other events
        /// </summary>
        private const int cMaxAttempts = 10;

        /// <summary>
        /// miliseconds to wait until the MailItem is not in use by other events
        /// </summary>
        private const int cMiliSecondsToWait = 500;

        #endregion

        #region Fields

        /// <summary>
        /// RemoteEndPoint of the connection
        /// </summary>
        private IPEndPoint m_RemoteEndPoint;

        /// <summary>
        /// ReceiveMessageEventSource object that was received by transport.
        /// </summary>
        [NonSerialized]
        private ReceiveMessageEventSource m_ReceiveMessageEventSource;

        /// <summary>
        /// CustomSMTPResponse in case the message was rejected
        /// </summary>
        private string m_CustomSMTPResponse = string.Empty;

        /// <summary>
        /// Current status of the message
        /// </summary>
        private ExchangeMessageStatus m_MessageStatus;
        /// <summary>
        /// MailItem received by the transport
        /// </summary>
        [NonSerialized]
        private MailItem m_MailItem;
        /// <summary>
        /// ExchangeMessageClass received by the Exchange
        /// </summary>
        private ExchangeMessageClass m_MessageClass;
        /// <summary>
        /// Message sent time as Nullable DateTime 
        /// </summary>
        private Nullable<DateTime> m_SentTime;
        /// <summary>
        /// Caller Info
        /// </summary>
        private string m_CallerInfo;
        /// <summary>
        /// Rcpt stringcollection
        /// </summary>
        private StringCollectionEx m_RcptsList;

        /// <summary>
        /// Mail Report
        /// </summary>
        private string m_SpamReport = string.Empty;

        /// <summary>
        /// Cached information about the message (ID, Sender, Recipients). 
        /// After the mail is rejected (easily by Dispose), none of these could be accesed anymore
        /// </summary>
        private MailObjectCacheData m_MailCacheData = null;

        /// <summary>
        /// Mail Cache Data
        /// </summary>
        internal MailObjectCacheData MailCacheData
        {
            get { return m_MailCacheData; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// MessageClass of the received message
        /// </summary>
        public ExchangeMessageClass MessageClass
        {
            get { return m_MessageClass; }
        }
        /// <summary>
        /// Message ID of the received message
        /// </summary>
        public string MessageID
        {
            get { return m_MailItem.Message.MessageId; }
        }
        /// <summary>
        /// Message received time
        /// </summary>
        public DateTime ReceivedTime
        {
            get { return m_MailItem.DateTimeReceived; }
        }
        /// <summary>
        /// Message sent time
        /// </summary>
        public DateTime SentTime
        {
            get
            {
                // The result is cached after the first call, so the fallback chain and its warning
                // run at most once per instance. The order is the Date header first, then the
                // Exchange received time.
                if (!m_SentTime.HasValue)
                {
                    m_SentTime = m_MailItem.Message.Date;

                    // if the date time is not set, the client sent time cannot be taken, and ReceivedTime will NEVER have the correct date value
                    if (!m_SentTime.HasValue)
                    {
                        // in this case, log some information about that, and set the send time as ReceivedTime, to avoid errors while log objects
                        LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry(
                            Resources.CouldNotGetClientSentTimeFromMessage0.FormatString(this.Rfc822MsgSubject),
                            System.Diagnostics.EventLogEntryType.Warning);
                        // set the date time as exchange received
                        m_SentTime = m_MailItem.DateTimeReceived;

                        // in this case - if the exchange could not provide any DateTime - just set the DateTime as Now
                        if (!m_SentTime.HasValue)
                        {
                            m_SentTime = DateTime.Now;
                        }
                    }
                }
                return m_SentTime.Value;
            }
        }
        /// <summary>
        /// Caller information 
        /// </summary>
        public string CallerInfo
        {
            get { return m_CallerInfo; }
        }
        /// <summary>
        /// Received MailItem object
        /// </summary>
        public MailItem MailItem
        {
            get { return m_MailItem; }
        }
        /// <summary>
        /// Spam report generated by ESF and other supported extensions
        /// </summary>
        public string SpamReport
        {
            get { return m_SpamReport; }
            set { m_SpamReport = value; }
        }

        /// <summary>
        /// CustomSMTPResponse in case the message was rejected
        /// </summary>
        public string CustomSMTPResponse
        {
            get { return m_CustomSMTPResponse; }
            set { m_CustomSMTPResponse = value; }
        }

        /// <summary>
        /// The name field of the From: header in the message.
        /// </summary>
        public string SenderAddressSMTP
        {
            get { return m_MailItem.FromAddress.ToString(); }
        }

        /// <summary>
        /// The value of the subject header.
        /// </summary>
        public string Rfc822MsgSubject
        {
            get { return m_MailItem.Message.Subject; }
        }

        /// <summary>
        /// Originator IP address
        /// </summary>
        public string RemoteIp
        {
            get
            {
                // Without an endpoint a fixed address string is returned, so callers always get a
                // non-null value.
                if (m_RemoteEndPoint == null)
                    return "127.0.0.2";
                return m_RemoteEndPoint.Address.ToString();
            }
        }

        /// <summary>
        /// Get Mail content
        /// </summary>
        public byte[] ContentByteArray
        {
            get
            {
                int index = 0;
                // The buffer size comes from MimeStreamLength cast to int.
                int count = (int)m_MailItem.MimeStreamLength;
                byte[] content = new byte[count];

                using (Stream readStream = m_MailItem.GetMimeReadStream())
                {
                    // A stream may give fewer bytes than asked for in one call.
                    int read;
                    while (index < count && (read = readStream.Read(content, index, count - index)) > 0)
                        index += read;
                }

                return content;
            }
            set
            {
                using (Stream writeStream = m_MailItem.GetMimeWriteStream())
                {
                    // The using block disposes the write stream as soon as the bytes are written.
                    writeStream.Write(value, 0, value.Length);
                }
            }
        }

        /// <summary>
        /// Will set the ContentByteArray property, according to the pMailContent array and the pActualLength length
        /// </summary>
        /// <param name="pMailContent">Entire pMailContent content</param>
        /// <param name="pActualLength">Actual content length to be obtained from pMailContent parameter</param>
        public void SetContentByteArray(byte[] pMailContent, int pActualLength)
        {
            using (Stream writeStream = m_MailItem.GetMimeWriteStream())
            {
                // Only the first pActualLength bytes are written, so a reused buffer larger than
                // the mail can be passed without trailing garbage.
                writeStream.Write(pMailContent, 0, pActualLength);
            }
        }

        /// <summary>
        /// Trying to access the mail content stream for writing throws an error when outboud, smtp, (read also, inbound, smtp)
        /// </summary>
        [Obsolete]
        public Stream ContentStream
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Create mail write stream with Retries
        /// </summary>
        /// <returns></returns>
        private Stream GetExchangeWriteStream()
        {
            Stream writeStream = null;

            for (int i = 0; i <= cMaxAttempts; i++)
            {
                try
                {
                    writeStream = m_MailItem.GetMimeWriteStream();
                    return writeStream;
                }
                catch (InvalidOperationException e)
                {
                    if (i == cMaxAttempts)
                        throw e;
                }
                // sleep a small time
                Thread.Sleep(cMiliSecondsToWait);
            }
            return writeStream;
        }

        /// <summary>
        /// Message size (KB)
        /// </summary>
        public long InternalSize
        {
            // Integer division truncates, e.g. 1500 bytes gives 1 and anything under 1024 bytes
            // gives 0.
            get { return m_MailItem.MimeStreamLength / 1024; }
        }

        /// <summary>
        /// List of recipients in the messages
        /// </summary>
        public StringCollectionEx SMTPRecipients
        {
            get
            {
                // The list is built lazily from the envelope recipients. Every method that changes
                // recipients sets it back to null so the next read rebuilds it.
                if (m_RcptsList == null)
                {
                    m_RcptsList = new StringCollectionEx();
                    foreach (EnvelopeRecipient exchangeRcpt in m_MailItem.Recipients)
                    {
                        m_RcptsList.Add(exchangeRcpt.Address.ToString());
                    }
                }
                return m_RcptsList;
            }
            set
            {
                // Assigning replaces the envelope recipients, because AddRCPT is called with
                // pKeepOriginalRCPT false.
                this.AddRCPT(value.ToArray(), false);

                // refresh the rcpt list on next get operation
                m_RcptsList = null;
            }
        }

        /// <summary>
        /// Status of the message
        /// </summary>
        public uint MessageStatus
        {
            get { return (uint)m_MessageStatus; }
            set
            {
                // The new status is stored before any reject is attempted. If RejectMessage
                // throws, the wrapped exception propagates, m_MessageStatus already holds the new
                // value and MailCacheData keeps the old one.
                m_MessageStatus = (ExchangeMessageStatus)value;
                // The response text is reduced to ASCII before it goes into an SmtpResponse. This
                // runs for every status, including ones that reject nothing.
                string customSMTPResponseNormalized = CustomSMTPResponse.ToASCII(ESTCommonUtils.GetEncoding());

                // reject/drop message if necessary
                switch ((ExchangeMessageStatus)value)
                {
                    case ExchangeMessageStatus.SMTPReject_554_5_7_1_ACCESS_DENIED:
                        try
                        {
                            // Failures are rewrapped with the subject and the enhanced status code
                            // so the log shows which message could not be rejected.
                            m_ReceiveMessageEventSource.RejectMessage(new SmtpResponse("554", "5.7.1", customSMTPResponseNormalized));
                        }
                        catch (Exception e)
                        {
                            throw new ExchangeMessageException(
                                string.Format(System.Globalization.CultureInfo.InvariantCulture, 
                                Resources.RejectMessageFailed,
                                Rfc822MsgSubject, "5.7.1 " + customSMTPResponseNormalized), e);
                        }
                        break;
                    case ExchangeMessageStatus.SMTPReject_554_5_0_0_Sender_OU_Banned:
                        try
                        {
                            m_ReceiveMessageEventSource.RejectMessage(new SmtpResponse("554", "5.0.0", customSMTPResponseNormalized));
                        }
                        catch (Exception e)
                        {
                            throw new ExchangeMessageException(
                                string.Format(System.Globalization.CultureInfo.InvariantCulture, 
                                Resources.RejectMessageFailed,
                                Rfc822MsgSubject, "5.0.0 " + customSMTPResponseNormalized), e);
                        }
                        break;
                    case ExchangeMessageStatus.SMTP_ACCEPT_DROP:
                        // Dropping accepts the message at SMTP level but clears every envelope
                        // recipient, so there is nobody left to deliver to.
                        m_MailItem.Recipients.Clear();
                        break;
                }
                // update cached data
                this.MailCacheData.MessageStatus = m_MessageStatus;
            }
        }

        /// <summary>
        /// Spam Confidence Level
        /// </summary>
        public int SCLValue
        {
            get
            {
                #region Put some info in the log about the operation

                LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry(
                    "Getting SCL value ",
                    System.Diagnostics.EventLogEntryType.Information, true);

                #endregion

                // Only the first SCL header value counts. A missing header or a non-numeric value
                // both give -1.
                StringCollectionEx scl = MailHelpers.GetHeaderFieldValues(ESTUtils.GetHeader(this.m_MailItem.GetMimeReadStream()), "X-MS-Exchange-Organization-SCL:");
                if (scl != null && scl.Count > 0)
                {
                    int sclInt;
                    if (!int.TryParse(scl[0], out sclInt))
                    {
                        return -1;
                    }
                    return sclInt;
                }
                return -1;
            }
            set
            {
                #region Put some info in the log about the operation

                LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry(
                    "Setting SCL value to: " + value.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    System.Diagnostics.EventLogEntryType.Information, true);

                #endregion
            }
        }

        public void SetCustomProperty(string pName, string pValue)
        {
            try
            {
                // Any failure is logged and swallowed, so the caller cannot tell from this method
                // whether the property was set. An existing value of the name is replaced.
                this.MailItem.Properties[pName] = pValue;
            }
            catch (Exception e)
            {
                LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry(
                    String.Format("Error on setting CustomPorperty ('{0}','{1}') on mail: {2}", pName, pValue, e.ToString()),
                    System.Diagnostics.EventLogEntryType.Error, true);
            }
        }

        public bool ContainsCustomProperty(string pName, string pValue)
        {
            try
            {
                // Both name and value must match. A property with the same name and a different
                // value gives false, and so does any failure.
                return this.MailItem.Properties.Contains(new KeyValuePair<string, object>(pName, pValue));
            }
            catch (Exception e)
            {
                LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry(
                    String.Format("Error on checking for CustomPorperty ('{0}','{1}') on mail: {2}", pName, pValue, e.ToString()),
                    System.Diagnostics.EventLogEntryType.Error, true);
            }

            return false;
        }
        #endregion

        #region Constructor

        public Exchange2007Message(MailItem pMsg, IPEndPoint pRemoteEndPoint, ReceiveMessageEventSource pReceiveMessageEventSource)
        {
            this.m_MailItem = pMsg;

            // the message class has the following format: "IPM.Note.Cysaren.ExchangeServerToolbox.Signed.Encrypt"
            string msgCls = this.m_MailItem.Message.MapiMessageClass.Replace('.', '_');

            this.m_MessageClass = ExchangeServer.ParseExchangeMessageClass(msgCls);
            this.m_RemoteEndPoint = pRemoteEndPoint;
            this.m_ReceiveMessageEventSource = pReceiveMessageEventSource;
            // The cache is built from this instance, so it is created only after the mail item,
            // class, endpoint and event source are assigned.
            m_MailCacheData = new MailObjectCacheData(this);

            // Caller info is the managed ID of the thread that built the wrapper, not the thread
            // that later uses it.
            m_CallerInfo = Thread.CurrentThread.ManagedThreadId.ToString(System.Globalization.CultureInfo.InvariantCulture);

            #region Put some info in the log about the operation

            string rcpts = string.Empty;
            // Failing to read recipients must not abort construction. The log entry then shows an
            // empty recipient list.
            try
            {
                // this could throw exception - accesing recipients when exchange accesses an object from the service queue
                rcpts = this.SMTPRecipients.ToString(";");
            }
            catch (Exception) { }
            LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry(
                "New Mail: Subject: {0};   MessageID: {1};  Sender: {2};  SMTPRecipients: {3};  ThreadID: {4}".FormatString(
                m_MailItem.Message.Subject,
                m_MailItem.Message.MessageId,
                m_MailItem.FromAddress.ToString(),
                rcpts,
                m_CallerInfo
                ),
                System.Diagnostics.EventLogEntryType.Information, true);

            #endregion
        }

        #endregion

        #region Methods

        public void AddRCPT(string[] pRCPT, bool pKeepOriginalRCPT)
        {
            // do not touch it on Bounce, that could mess the DSN
            // BUT
            // on rule allow (redirect), do not efenctively remove the address from the mail
            // in this case, the LogObject just tracks the ADDRCPT event

            // if the mail is being resubmitted, this is a SMTPAcceptToDrop case
            if (!pKeepOriginalRCPT)
            {
                m_MailItem.Recipients.Clear();
            }
            foreach (string rcpt in pRCPT)
            {
                m_MailItem.Recipients.Add(new RoutingAddress(rcpt));
            }
            // refresh the rcpt list on next get operation
            m_RcptsList = null;
        }

        /// <summary>
        /// Synchronized locks on this instance for the whole call, so concurrent conversions of the
        /// same message run one at a time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public byte[] ConvertToRFC822(byte[] pContent, int pActualLength, MailDirection pMailDirection)
        {
            // Outgoing mail with a recognised message class passes through unchanged, as a copy
            // trimmed to pActualLength bytes. Everything else goes through RFC 822 conversion.
            if (
                pMailDirection == MailDirection.Outgoing
                && this.m_MessageClass != ExchangeMessageClass.UNSPECIFIED
                )
            {
                byte[] outBytes = new byte[pActualLength];
                Array.Copy(pContent, outBytes, pActualLength);
                return outBytes;
            }
            // This MemoryStream wraps pContent without copying and cannot grow. SetLength only
            // trims it to the used part, so pActualLength must not exceed pContent.Length.
            using (MemoryStream ms = new MemoryStream(pContent))
            {
                ms.SetLength(pActualLength);
                return ESTUtils.ConvertToRFC822(ms).ToArray();
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The finalizer passes false so only unmanaged cleanup in the base runs.
        /// </summary>
        ~Exchange2007Message()
        {
            // Simply call Dispose(false).
            Dispose(false);
        }

        private bool m_disposed = false;

        /// <summary>
        /// Only the flag is guarded; base.Dispose is reached on every call, including repeated
        /// ones.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.m_disposed)
            {
                // Note disposing has been done.
                m_disposed = true;

            }
            // release remote resources
            base.Dispose(disposing);
        }

        #endregion
    }
}
