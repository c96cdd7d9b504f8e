using Microsoft.Exchange.Transport.EventInterop;

namespace Cysaren.ExchangeServerToolbox.EventSinks.Transport.EventWrappers
{
  /// <summary>
  /// A new recipient list of a message, filled before the message's WriteList makes it its own.
  /// </summary>
  public class RecipsAdd
  {
    private readonly Exchange2003Message m_Msg;

    public RecipsAdd(Exchange2003Message pMsg, IMailMsgRecipientsAdd pRecipsAdd)
    {
      m_Msg = pMsg;
      RecipsAddRef = pRecipsAdd;
    }

    public IMailMsgRecipientsAdd RecipsAddRef { get; private set; }

    /// <summary>
    /// Adds the SMTP address to the list and returns its recipient.
    /// </summary>
    public Recip AddSMTPRecipient(string pSmtpAddress)
    {
      uint index;
      RecipsAddRef.AddSMTPRecipient(pSmtpAddress, out index);
      return m_Msg.CreateRecipInternal(RecipsAddRef, index);
    }
  }
}
