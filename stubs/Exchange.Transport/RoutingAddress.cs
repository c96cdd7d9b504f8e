// Stand-in for Microsoft.Exchange.Data.Transport.RoutingAddress (Exchange 2007/2010 transport API): an
// SMTP envelope address.
namespace Microsoft.Exchange.Data.Transport
{
	/// <summary>An SMTP address of the envelope.</summary>
	public struct RoutingAddress
	{
		private readonly string m_Address;

		public RoutingAddress(string address)
		{
			m_Address = address;
		}

		public override string ToString()
		{
			return m_Address ?? string.Empty;
		}
	}
}
