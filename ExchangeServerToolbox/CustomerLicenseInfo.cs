using System;

namespace Cysaren.ExchangeServerToolbox
{
    /// <summary>
    /// What the customer's licence allows.
    /// </summary>
    [Serializable]
    public class CustomerLicenseInfo
    {
        /// <summary>
        /// The number of mailboxes the licence covers; 0 without a licence.
        /// </summary>
        public int AllowedMailboxcount { get; set; }
    }
}
