using System;
using System.Runtime.Serialization;

namespace Cysaren.Utils
{
    /// <summary>
    /// Base of the exceptions whose message is meant to be shown to the user.
    /// </summary>
    [Serializable]
    public class PrintableException : Exception
    {
        public PrintableException(string message)
            : base(message)
        {
        }

        public PrintableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected PrintableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
