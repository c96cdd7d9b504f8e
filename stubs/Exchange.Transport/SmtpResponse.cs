// Stand-in for Microsoft.Exchange.Data.Transport.SmtpResponse (Exchange 2007/2010 transport API): the
// SMTP answer an agent rejects a mail with.
namespace Microsoft.Exchange.Data.Transport
{
	/// <summary>An SMTP status code, enhanced status code and text.</summary>
	public struct SmtpResponse
	{
		private readonly string m_Text;

		public SmtpResponse(string statusCode, string enhancedStatusCode, string statusText)
		{
			m_Text = statusCode + " " + enhancedStatusCode + " " + statusText;
		}

		/// <summary>The response as the SMTP client sees it, e.g. "554 5.7.1 Access denied".</summary>
		public override string ToString()
		{
			return m_Text;
		}
	}
}
