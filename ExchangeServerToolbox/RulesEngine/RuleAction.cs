using System.Xml.Serialization;
using Cysaren.Net.LumiSoft;
using Cysaren.Utils;
using LumiSoft.Net.Mail;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    /// <summary>
    /// What a rule does with a mail it applies to.
    /// </summary>
    [XmlInclude(typeof(RefuseAction)), XmlInclude(typeof(AbortDeliveryAction)), XmlInclude(typeof(AutoReplyAction)), XmlInclude(typeof(AddHeaderAction)), XmlInclude(typeof(ForwardAction))]
    public abstract class RuleAction
    {
        public abstract void Execute(ESTMailMessage pMail);
    }

    /// <summary>
    /// Refuses the mail at SMTP level with the reject code of Status and the text Response.
    /// </summary>
    public class RefuseAction : RuleAction
    {
        public RefuseAction()
        {
            Status = ExchangeMessageStatus.SMTPReject_554_5_7_1_ACCESS_DENIED;
            Response = Properties.Resources.MessageRefused;
        }

        public ExchangeMessageStatus Status { get; set; }

        public string Response { get; set; }

        public override void Execute(ESTMailMessage pMail)
        {
            pMail.Refused = true;
            pMail.Status = Status;
            pMail.SMTPResponse = Response;
        }
    }

    /// <summary>
    /// Accepts the mail and delivers it to nobody.
    /// </summary>
    public class AbortDeliveryAction : RuleAction
    {
        public override void Execute(ESTMailMessage pMail)
        {
            pMail.DeliveryAbort = true;
            pMail.Status = ExchangeServer.Version == ExchangeServerVersion.Exchange2003 ? ExchangeMessageStatus.AbortDelivery : ExchangeMessageStatus.SMTP_ACCEPT_DROP;
        }
    }

    /// <summary>
    /// Answers the sender with a mail of Subject and Text, sent from the postmaster of the first
    /// recipient's domain.
    /// </summary>
    public class AutoReplyAction : RuleAction
    {
        public AutoReplyAction()
        {
            Subject = Text = string.Empty;
        }

        public string Subject { get; set; }

        public string Text { get; set; }

        public override void Execute(ESTMailMessage pMail)
        {
            string from = "postmaster" + pMail.SMTPRecipients[0].Substring(pMail.SMTPRecipients[0].IndexOf('@'));
            Mail_Message reply = CysarenSMTPClient.CreateMail_Message(Subject, new Mail_t_Mailbox(string.Empty, from), new Mail_t_Mailbox(string.Empty, pMail.Sender), false);
            CysarenSMTPClient.AddMailContent(reply, Text, Converting.TxtToHTML(Text, Converting.HTMLReturnType.Default));
            CysarenSMTPClient.SendMail(reply, from, pMail.Sender);
            pMail.AutoReply = true;
        }
    }

    /// <summary>
    /// Adds the header field Name: Value to the mail.
    /// </summary>
    public class AddHeaderAction : RuleAction
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public override void Execute(ESTMailMessage pMail)
        {
            pMail.AddHeaderField(Name, Value);
        }
    }

    /// <summary>
    /// Forwards the mail to the addresses of Recipients (';' or ',' between them) besides its own
    /// recipients; with CYSARENSaveBeforeFWD the mail is backed up first.
    /// </summary>
    public class ForwardAction : RuleAction
    {
        public ForwardAction()
        {
            Recipients = string.Empty;
        }

        public string Recipients { get; set; }

        public override void Execute(ESTMailMessage pMail)
        {
            if (Settings.Default.CYSARENSaveBeforeFWD)
                pMail.Backup();
            pMail.AddRecipients(new StringCollectionEx(Recipients, new string[] { ";", ",", " " }).ToArray());
        }
    }
}
