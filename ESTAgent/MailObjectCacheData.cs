/*
 * Caches a few fields of an Exchange message: its subject, its message ID, a key made from the ID
 * and the sent time, and a status that callers set later.
 */
namespace Cysaren.ExchangeServerToolbox
{
    using Cysaren.ExchangePowershellCommands;

    internal class MailObjectCacheData
    {
        private string m_HashedValue;
        private string m_Subject;
        private string m_MessageID;
        private string m_Key;
        /// <summary>
        /// Not set in the constructor, so it holds the enum's default value until the setter is
        /// used.
        /// </summary>
        private ExchangeMessageStatus m_MessageStatus;

        public MailObjectCacheData(Exchange2007Message pMsg)
        {
            this.m_Subject = pMsg.Rfc822MsgSubject;
            this.m_MessageID = pMsg.MessageID;
            // The ID and the sent time's default string form are joined with no separator, so the
            // key's text depends on how SentTime formats itself.
            this.m_HashedValue = this.m_MessageID + pMsg.SentTime.ToString();
            this.m_Key = this.m_HashedValue;
        }

        public string Subject
        {
            get
            {
                return this.m_Subject;
            }
        }

        public string MessageID
        {
            get
            {
                return this.m_MessageID;
            }
        }

        public string Key
        {
            get
            {
                return this.m_Key;
            }
        }

        public override string ToString()
        {
            // The status is appended to the key, so entries with equal keys but different statuses
            // give different strings.
            return this.m_HashedValue + this.m_MessageStatus;
        }

        public ExchangeMessageStatus MessageStatus
        {
            get
            {
                return this.m_MessageStatus;
            }

            set
            {
                this.m_MessageStatus = value;
            }
        }
    }
}
