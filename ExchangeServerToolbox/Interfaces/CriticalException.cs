/*
 * Carries a message and an optional inner exception through the PrintableException base. It adds
 * no state of its own.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cysaren.Utils;

namespace Cysaren.ExchangeServerToolbox.Interfaces
{
	/// <summary>
	/// The protected constructor is the one serialization uses to rebuild an instance from
	/// SerializationInfo.
	/// </summary>
	[Serializable]
	public class CriticalException : PrintableException
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected CriticalException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CriticalException(
		  string message)
			: base(message)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CriticalException(
		  string message,
		  Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
