using System;
using System.Runtime.Serialization;

namespace Cysaren.ExchangeServerToolbox.MailSafe.Storages.Classes
{
    /// <summary>
    /// An archived mail as a search finds it.
    /// </summary>
    [DataContract]
    public class MailSearchResult
    {
        [DataMember]
        public string MessageId { get; set; }

        [DataMember]
        public DateTime ReceiveDate { get; set; }

        [DataMember]
        public string Sender { get; set; }

        [DataMember]
        public string Recipients { get; set; }

        [DataMember]
        public string Subject { get; set; }

        /// <summary>
        /// Where the archive keeps it: the .eml file, or the database row.
        /// </summary>
        [DataMember]
        public string BackupPath { get; set; }
    }
}
