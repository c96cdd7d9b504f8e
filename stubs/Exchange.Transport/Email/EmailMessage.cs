// Stand-in for Microsoft.Exchange.Data.Transport.Email.EmailMessage (Exchange 2007/2010 transport API):
// the parsed content of a mail, read with MimeKit.
using System;
using System.IO;
using MimeKit;

namespace Microsoft.Exchange.Data.Transport.Email
{
	/// <summary>The headers of a mail that the agents read.</summary>
	public sealed class EmailMessage
	{
		private readonly MimeMessage m_Message;

		internal EmailMessage(byte[] mime)
		{
			m_Message = MimeMessage.Load(new MemoryStream(mime, false));
		}

		public string Subject => m_Message.Subject ?? string.Empty;

		/// <summary>The Message-ID header as written in the mail.</summary>
		public string MessageId => (m_Message.Headers[HeaderId.MessageId] ?? string.Empty).Trim();

		/// <summary>The Date header in UTC, or null when the mail has none.</summary>
		public DateTime? Date => m_Message.Headers.Contains(HeaderId.Date) ? m_Message.Date.UtcDateTime : (DateTime?)null;

		/// <summary>The MAPI class; without a mailbox store every mail is a note.</summary>
		public string MapiMessageClass => "IPM.Note";

		internal MimeMessage Mime => m_Message;
	}
}
