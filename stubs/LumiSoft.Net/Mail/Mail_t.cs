// Stand-in for LumiSoft.Net's mail address types, over MimeKit's addresses.
using MimeKit;

namespace LumiSoft.Net.Mail
{
    public class Mail_t_Mailbox
    {
        public Mail_t_Mailbox(string displayName, string address)
        {
            Mailbox = new MailboxAddress(displayName, address);
        }

        internal Mail_t_Mailbox(MailboxAddress pMailbox)
        {
            Mailbox = pMailbox;
        }

        internal MailboxAddress Mailbox { get; private set; }

        public override string ToString()
        {
            return Mailbox.ToString();
        }
    }

    /// <summary>
    /// The mailboxes of a header field such as From, in their order.
    /// </summary>
    public class Mail_t_MailboxList
    {
        public Mail_t_MailboxList()
            : this(new InternetAddressList())
        {
        }

        internal Mail_t_MailboxList(InternetAddressList pList)
        {
            List = pList;
        }

        internal InternetAddressList List { get; private set; }

        public void Add(Mail_t_Mailbox value)
        {
            List.Add(value.Mailbox);
        }

        public Mail_t_Mailbox this[int index]
        {
            get { return new Mail_t_Mailbox((MailboxAddress)List[index]); }
        }

        public override string ToString()
        {
            return List.ToString();
        }
    }

    /// <summary>
    /// The addresses (mailboxes or groups) of a header field such as To.
    /// </summary>
    public class Mail_t_AddressList
    {
        public Mail_t_AddressList()
            : this(new InternetAddressList())
        {
        }

        internal Mail_t_AddressList(InternetAddressList pList)
        {
            List = pList;
        }

        internal InternetAddressList List { get; private set; }

        public void Add(Mail_t_Mailbox value)
        {
            List.Add(value.Mailbox);
        }

        public override string ToString()
        {
            return List.ToString();
        }
    }
}
