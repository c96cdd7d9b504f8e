// Stand-in for Microsoft.Exchange.Data.Transport.DeliveryMethod (Exchange 2007/2010 transport API):
// the members the agents name. The transport stand-in sets Smtp for received mail and ExchangeRpc for
// mail submitted without SMTP.
namespace Microsoft.Exchange.Data.Transport
{
	/// <summary>How a mail came into the transport.</summary>
	public enum DeliveryMethod
	{
		Unknown,
		Smtp,
		ExchangeRpc,
		SmtpRelayToMailboxDeliveryGroup,
		SmtpRelayToTransportSiteGroup
	}
}
