/*
 * Exchange SMTP receive agent factory: each CreateAgent call returns a new
 * ESTProcessAgentOnEndOfData, and the constructor only calls the base constructor.
 */
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Smtp;
using Cysaren.Diagnostics;
using Cysaren.ExchangeServerToolbox.Interfaces;

namespace Cysaren.ExchangeServerToolbox.Agent
{
	public sealed class ESTSMTPAgentFactory : SmtpReceiveAgentFactory
	{
        public ESTSMTPAgentFactory () : base()
        {
        }

        public override SmtpReceiveAgent CreateAgent(SmtpServer server)
        {
            return new ESTProcessAgentOnEndOfData ();
        }
    }
}
