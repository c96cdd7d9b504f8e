// Stand-in for the routing-agent part of the Exchange 2007/2010 transport API
// (Microsoft.Exchange.Data.Transport.Routing): the factory, the agent with its submitted-message event,
// the event source and the event arguments. The transport stand-in (edgetransport.exe) raises the event
// for each mail it accepted, over SMTP or not.
using System;

namespace Microsoft.Exchange.Data.Transport.Routing
{
	public delegate void SubmittedMessageEventHandler(SubmittedMessageEventSource source, QueuedMessageEventArgs e);

	/// <summary>Creates the routing agent of an installed agent assembly.</summary>
	public abstract class RoutingAgentFactory
	{
		public abstract RoutingAgent CreateAgent(SmtpServer server);
	}

	/// <summary>An agent called when a mail is queued for routing.</summary>
	public abstract class RoutingAgent
	{
		/// <summary>Raised when a mail has been submitted to the categorizer.</summary>
		protected event SubmittedMessageEventHandler OnSubmittedMessage;

		internal void RaiseSubmittedMessage(SubmittedMessageEventSource source, QueuedMessageEventArgs e)
		{
			OnSubmittedMessage?.Invoke(source, e);
		}
	}

	public sealed class SubmittedMessageEventSource
	{
		internal SubmittedMessageEventSource()
		{
		}
	}

	public sealed class QueuedMessageEventArgs : EventArgs
	{
		internal QueuedMessageEventArgs(MailItem mailItem)
		{
			MailItem = mailItem;
		}

		public MailItem MailItem { get; }
	}
}
