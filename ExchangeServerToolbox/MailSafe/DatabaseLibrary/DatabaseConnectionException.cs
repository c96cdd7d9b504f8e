using System;

namespace Cysaren.ExchangeServerToolbox.MailSafe.DatabaseLibrary
{
    /// <summary>
    /// The archive database cannot be reached.
    /// </summary>
    [Serializable]
    public class DatabaseConnectionException : Exception
    {
        public DatabaseConnectionException(string pMessage, Exception pInnerException)
            : base(pMessage, pInnerException)
        {
        }
    }
}
