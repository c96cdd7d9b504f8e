using System;

namespace Cysaren.ServiceProcess
{
    /// <summary>
    /// An installed service could not be started; the cause is the inner exception.
    /// </summary>
    [Serializable]
    public class ServiceStartException : Exception
    {
        public ServiceStartException(string pMessage, Exception pInnerException)
            : base(pMessage, pInnerException)
        {
        }
    }
}
