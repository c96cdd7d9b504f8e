using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using Microsoft.Exchange.Transport.EventInterop;

namespace Cysaren.ExchangeServerToolbox
{
  /// <summary>
  /// The OnArrival sink of the IIS SMTP service (bound by ESTEventSink.exe /install): hands each
  /// arriving mail, wrapped in an Exchange2003Message, to the service for processing.
  /// </summary>
  [ComVisible(true)]
  [Guid("5B0C3E8A-2F4D-4C1B-9A61-3E7D2A0F4C85")]
  [ProgId("Cysaren.ExchangeServerToolbox.EventSink")]
  [ClassInterface(ClassInterfaceType.None)]
  public class EventSink : IMailTransportSubmission
  {
    static EventSink()
    {
      ESTMailMessage.DebugMode = ESTCommonUtils.DebugMode;
    }

    public void OnMessageSubmission(MailMsg pIMailMsg, object pINotify, IntPtr pvNotifyContext)
    {
      using (Exchange2003Message msg = new Exchange2003Message(pIMailMsg))
      {
        try
        {
          ESTMailMessage.WriteSimpleEventLogEntry("OnMessageSubmission: " + msg.Rfc822MsgSubject, EventLogEntryType.Information, true);
          ESTClientCannel.ProcessMessage(msg, ProcessMode.EncryptSign | ProcessMode.Classify);
        }
        catch (Exception ex)
        {
          ESTMailMessage.WriteSimpleEventLogEntry(String.Format(CultureInfo.CurrentCulture, "Error processing mail: {0}: \r\n{1}", msg.Rfc822MsgSubject, ex), EventLogEntryType.Error);
        }
      }
    }
  }
}
