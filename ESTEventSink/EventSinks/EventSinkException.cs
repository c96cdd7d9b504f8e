using System;
using Microsoft.Exchange.Transport;
namespace Cysaren.ExchangeServerToolbox.EventSinks 
{
	/// <summary>
	/// EventSinkException is a child of <see cref="Exception"/>, available so that event 
	/// sinks using ESTEvtSink can distinguish ESTEvtSink exceptions from other exceptions that are expected.
	/// </summary>
	/// <remarks>This exception is available to event sinks using ESTEvtSink, 
	/// so that they can distinguish ESTEvtSink exceptions from other exceptions that are expected.
	/// </remarks>
	[Serializable()]
	public class EventSinkException : System.Exception
	{
		/// <summary>
		/// Parameterless constructor
		/// </summary>
		public EventSinkException() : base( "Exchange event sink exception.") {	}
	
		/// <summary>
		/// Constructor with message
		/// </summary>
		/// <param name="message">Message</param>
		/// <param name="innerException">Inner exception</param>
		public EventSinkException(string message,Exception innerException) : base ( message, innerException) {	}					
	}
}
