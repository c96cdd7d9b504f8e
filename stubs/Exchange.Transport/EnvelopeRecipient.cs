// Stand-in for Microsoft.Exchange.Data.Transport.EnvelopeRecipient and EnvelopeRecipientCollection
// (Exchange 2007/2010 transport API): the RCPT TO list of a mail.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Exchange.Data.Transport
{
	/// <summary>One envelope recipient.</summary>
	public sealed class EnvelopeRecipient
	{
		internal EnvelopeRecipient(RoutingAddress address)
		{
			Address = address;
		}

		public RoutingAddress Address { get; }
	}

	/// <summary>The envelope recipients of a mail; a mail left with none is dropped.</summary>
	public sealed class EnvelopeRecipientCollection : IEnumerable<EnvelopeRecipient>
	{
		private readonly List<EnvelopeRecipient> m_Recipients = new List<EnvelopeRecipient>();

		internal EnvelopeRecipientCollection()
		{
		}

		public int Count => m_Recipients.Count;

		public EnvelopeRecipient this[int index] => m_Recipients[index];

		public void Add(RoutingAddress address)
		{
			m_Recipients.Add(new EnvelopeRecipient(address));
		}

		public void Clear()
		{
			m_Recipients.Clear();
		}

		public IEnumerator<EnvelopeRecipient> GetEnumerator()
		{
			return m_Recipients.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
