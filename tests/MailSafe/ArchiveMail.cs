using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.Net;
using Cysaren.Utils;

namespace Cysaren.Tests.MailSafe
{
    /// <summary>
    /// A mail in processing as the backup step sees it, until the engine's MessageFromFile lands:
    /// the IESTMailMessage properties read from the mail text, the others kept as set.
    /// </summary>
    class ArchiveMail : RealProxy
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        private readonly byte[] m_Content;

        private ArchiveMail(string pMail, MailDirection pDirection, DateTime pReceived)
            : base(typeof(IESTMailMessage))
        {
            m_Content = Cysaren.ExtensionMethods.StreamExtensions.MailEncoding.GetBytes(pMail);
            string header = MailHelpers.GetMailHeader(pMail);
            m_Values["HeaderAsString"] = header;
            m_Values["MailDirection"] = pDirection;
            m_Values["ReceivedTime"] = pReceived;
            m_Values["Sender"] = MailHelpers.GetHeaderFieldValues(header, "From")[0];
            m_Values["SMTPRecipients"] = new StringCollectionEx(MailHelpers.GetHeaderFieldValues(header, "To")[0], new[] { "," });
            m_Values["Subject"] = MailHelpers.GetHeaderFieldValues(header, "Subject")[0];
            m_Values["MessageID"] = MailHelpers.GetHeaderFieldValues(header, "Message-ID")[0];
        }

        public static IESTMailMessage Create(string pMail, MailDirection pDirection, DateTime pReceived)
        {
            return (IESTMailMessage)new ArchiveMail(pMail, pDirection, pReceived).GetTransparentProxy();
        }

        /// <summary>
        /// A new mail; pHeaders are added to its header.
        /// </summary>
        public static string Text(string pFrom, string pTo, string pSubject, string pHeaders = "")
        {
            return "From: " + pFrom + "\r\nTo: " + pTo + "\r\nSubject: " + pSubject + "\r\nMessage-ID: <" + Guid.NewGuid() + "@example.org>\r\n" + pHeaders + "\r\nHello.\r\n";
        }

        public override IMessage Invoke(IMessage pMessage)
        {
            IMethodCallMessage call = (IMethodCallMessage)pMessage;
            string name = call.MethodName.Substring(4);
            object value = null;
            if (call.MethodName.StartsWith("set_"))
                m_Values[name] = call.InArgs[0];
            else if (name == "ContentReaderStream")
                value = new MemoryStream(m_Content);
            else
                m_Values.TryGetValue(name, out value);
            return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
        }
    }
}
