using System;
using System.Runtime.Serialization;

namespace Cysaren.Utils
{
    /// <summary>
    /// Thrown on purpose to try the error reporting.
    /// </summary>
    [Serializable]
    public class TestException : Exception
    {
        public TestException(string pMessage)
            : base(pMessage)
        {
        }

        protected TestException(SerializationInfo pInfo, StreamingContext pContext)
            : base(pInfo, pContext)
        {
        }
    }
}
