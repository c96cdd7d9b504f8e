/*
 * Declares a serializable exception for Exchange message errors that adds no members and forwards
 * each of its three constructors to PrintableException.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Cysaren.Utils;

namespace Cysaren.ExchangeServerToolbox.Interfaces
{
    [Serializable]
    public class ExchangeMessageException : PrintableException
    {
        /// <summary>
        /// Deserialization constructor that [Serializable] exceptions need in order to be rebuilt
        /// from SerializationInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ExchangeMessageException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExchangeMessageException(string message)
            : base(message)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExchangeMessageException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
