using System;

namespace Cysaren.ExchangeServerToolbox.MailSafe.DatabaseLibrary
{
    /// <summary>
    /// An archived mail as the database keeps it: table MailObject, one column a property.
    /// </summary>
    public class MailObject
    {
        public int Id { get; set; }

        public string MessageId { get; set; }

        public DateTime ReceiveDate { get; set; }

        public string Sender { get; set; }

        /// <summary>
        /// The SMTP recipients, joined by ";".
        /// </summary>
        public string Recipients { get; set; }

        public string Subject { get; set; }

        /// <summary>
        /// The whole RFC 822 mail.
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Data's signature by the Signator; null where none was set up.
        /// </summary>
        public byte[] Signature { get; set; }
    }
}
