// Stand-in for the receive-agent part of the Exchange 2007/2010 transport API
// (Microsoft.Exchange.Data.Transport.Smtp): the factory, the agent with its end-of-data event, the event
// source that rejects a mail, the event arguments and the SMTP session. The transport stand-in
// (edgetransport.exe) raises the event for each mail received over SMTP.
using System;
using System.Net;

namespace Microsoft.Exchange.Data.Transport.Smtp
{
	public delegate void EndOfDataEventHandler(ReceiveMessageEventSource source, EndOfDataEventArgs e);

	/// <summary>Creates the receive agent of an installed agent assembly.</summary>
	public abstract class SmtpReceiveAgentFactory
	{
		public abstract SmtpReceiveAgent CreateAgent(SmtpServer server);
	}

	/// <summary>An agent called while a mail is received over SMTP.</summary>
	public abstract class SmtpReceiveAgent
	{
		/// <summary>Raised when the DATA of a mail has been received, before the server answers it.</summary>
		protected event EndOfDataEventHandler OnEndOfData;

		internal void RaiseEndOfData(ReceiveMessageEventSource source, EndOfDataEventArgs e)
		{
			OnEndOfData?.Invoke(source, e);
		}
	}

	/// <summary>Lets an agent answer the DATA command.</summary>
	public sealed class ReceiveMessageEventSource
	{
		internal ReceiveMessageEventSource()
		{
		}

		/// <summary>The response a rejecting agent gave, or null.</summary>
		internal SmtpResponse? Rejected { get; private set; }

		/// <summary>Refuses the mail with the given response.</summary>
		public void RejectMessage(SmtpResponse response)
		{
			Rejected = response;
		}
	}

	public sealed class EndOfDataEventArgs : EventArgs
	{
		internal EndOfDataEventArgs(MailItem mailItem, SmtpSession smtpSession)
		{
			MailItem = mailItem;
			SmtpSession = smtpSession;
		}

		public MailItem MailItem { get; }

		public SmtpSession SmtpSession { get; }
	}

	/// <summary>The SMTP connection a mail came in on.</summary>
	public sealed class SmtpSession
	{
		internal SmtpSession(IPEndPoint remoteEndPoint)
		{
			RemoteEndPoint = remoteEndPoint;
		}

		/// <summary>The address of the SMTP client.</summary>
		public IPEndPoint RemoteEndPoint { get; }
	}
}
