/*
 * Exchange routing agent factory: each CreateAgent call returns a new
 * ESTBackupAndProcessAgentOnSubmittedMessage instance.
 */
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Routing;
using Cysaren.ExchangeServerToolbox.Interfaces;

namespace Cysaren.ExchangeServerToolbox.Agent
{
	public sealed class ESTRoutingAgentFactory : RoutingAgentFactory
	{
        public override RoutingAgent CreateAgent(SmtpServer server)
        {
            return new ESTBackupAndProcessAgentOnSubmittedMessage();
        }
    }
}
