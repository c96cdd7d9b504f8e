// Stand-in for Microsoft.Exchange.Data.Transport.MailItem (Exchange 2007/2010 transport API): one mail
// in the transport stand-in (edgetransport.exe) with its envelope, its MIME content and its properties.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Exchange.Data.Transport.Email;

namespace Microsoft.Exchange.Data.Transport
{
	/// <summary>A mail with its envelope, as the agents see it.</summary>
	public sealed class MailItem
	{
		private byte[] m_Mime;
		private EmailMessage m_Message;

		internal MailItem(byte[] mime, RoutingAddress fromAddress, DeliveryMethod inboundDeliveryMethod, string originatingDomain)
		{
			m_Mime = mime;
			FromAddress = fromAddress;
			InboundDeliveryMethod = inboundDeliveryMethod;
			OriginatingDomain = originatingDomain;
			DateTimeReceived = DateTime.UtcNow;
		}

		/// <summary>The parsed content; parsed again after the content was rewritten.</summary>
		public EmailMessage Message => m_Message ?? (m_Message = new EmailMessage(m_Mime));

		/// <summary>Values agents keep with the mail from one event to the next.</summary>
		public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

		public DeliveryMethod InboundDeliveryMethod { get; }

		/// <summary>The domain the mail came from (the client's HELO domain or the sender's domain).</summary>
		public string OriginatingDomain { get; }

		public DateTime DateTimeReceived { get; }

		/// <summary>MAIL FROM.</summary>
		public RoutingAddress FromAddress { get; }

		/// <summary>RCPT TO.</summary>
		public EnvelopeRecipientCollection Recipients { get; } = new EnvelopeRecipientCollection();

		public long MimeStreamLength => m_Mime.Length;

		/// <summary>The MIME content as it is now.</summary>
		internal byte[] MimeContent => m_Mime;

		public Stream GetMimeReadStream()
		{
			return new MemoryStream(m_Mime, false);
		}

		/// <summary>A stream whose bytes replace the content when it is closed.</summary>
		public Stream GetMimeWriteStream()
		{
			return new MimeWriteStream(this);
		}

		private sealed class MimeWriteStream : MemoryStream
		{
			private MailItem m_Item;

			internal MimeWriteStream(MailItem item)
			{
				m_Item = item;
			}

			protected override void Dispose(bool disposing)
			{
				if (m_Item != null)
				{
					m_Item.m_Mime = ToArray();
					m_Item.m_Message = null;
					m_Item = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}
