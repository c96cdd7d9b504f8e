using System.Text;
using Microsoft.Exchange.Transport.EventInterop;

namespace Cysaren.ExchangeServerToolbox.EventSinks.Transport.EventWrappers
{
  /// <summary>
  /// One recipient of a recipient list, by its index.
  /// </summary>
  public class Recip
  {
    private const uint cMaxNameLength = 1024;
    private readonly IMailMsgRecipientsBase m_Recips;
    private readonly uint m_Index;

    public Recip(IMailMsgRecipientsBase pRecips, uint pIndex)
    {
      m_Recips = pRecips;
      m_Index = pIndex;
    }

    /// <summary>
    /// The recipient's SMTP address (name 0 of the list's entry).
    /// </summary>
    public string SMTPAddress
    {
      get
      {
        StringBuilder name = new StringBuilder((int)cMaxNameLength);
        m_Recips.Item(m_Index, 0, cMaxNameLength, name);
        return name.ToString();
      }
    }
  }
}
