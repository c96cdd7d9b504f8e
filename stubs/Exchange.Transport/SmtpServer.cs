// Stand-in for Microsoft.Exchange.Data.Transport.SmtpServer (Exchange 2007/2010 transport API): the
// server handed to the agent factories by the transport stand-in (edgetransport.exe).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("edgetransport")]
[assembly: InternalsVisibleTo("System.Management.Automation")]
[assembly: InternalsVisibleTo("ExchangeServerToolbox.Tests")]

namespace Microsoft.Exchange.Data.Transport
{
	/// <summary>The transport server that creates the agents.</summary>
	public sealed class SmtpServer
	{
		internal SmtpServer()
		{
		}
	}
}
