/*
 * Exchange transport agents hand each message to AngentsShared.BackupAndProcessMessage, wrapped
 * together with the sender's network endpoint. The SMTP receive agent runs at end of data, stores
 * the connecting client's IP address as a string in the mail item's properties under
 * AngentsShared.cRemoteEndPoint, and processes the message. The routing agent runs when a message
 * is submitted and rebuilds an endpoint from that stored property, or, when it is absent, from the
 * originating domain or fixed loopback addresses. Both agents write failures to the Windows event
 * log instead of letting exceptions escape, and detach their handler on Dispose.
 */
using Cysaren.ComponentModel;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Routing;
using Microsoft.Exchange.Data.Transport.Smtp;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace Cysaren.ExchangeServerToolbox.Agent
{
  public sealed class ESTProcessAgentOnEndOfData : SmtpReceiveAgent, IDisposable
  {
    EmailMessage m_Message;
    DateTime m_StartTime;

    public ESTProcessAgentOnEndOfData()
    {
      this.OnEndOfData += new EndOfDataEventHandler(ESTProcessAgent_OnEndOfData);
    }

    void ESTProcessAgent_OnEndOfData(ReceiveMessageEventSource source, EndOfDataEventArgs e)
    {
      try
      {
        // Start time and message are kept in fields so the catch block can report them; each new
        // message overwrites them.
        m_StartTime = DateTime.Now;
        m_Message = e.MailItem.Message;
        LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry(
"ESTProcessAgent_OnEndOfData: " + m_Message.Subject
          , EventLogEntryType.Information
          , true);
        // Stores the client address on the mail item so the submitted-message routing agent, which
        // has no SMTP session, can recover it later.
        e.MailItem.Properties.Add(AngentsShared.cRemoteEndPoint, e.SmtpSession.RemoteEndPoint.Address.ToString());
        // The wrapper is disposed as soon as processing returns, including when it throws.
        using (var iMail = new Exchange2007Message(e.MailItem, e.SmtpSession.RemoteEndPoint, source))
        {
          AngentsShared.BackupAndProcessMessage(iMail);
        }
      }
      catch (Exception ex)
      {
        LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry(
string.Format(CultureInfo.CurrentCulture, 
"Error converting Mail {0}: \r\n{1}\r\nThreadID:{2}\r\nProcessStartTime:{3}",
          m_Message.Subject,
          ex.ToString(),
          Thread.CurrentThread.ManagedThreadId.ToString("D4", CultureInfo.InvariantCulture),
          m_StartTime.ToString(CultureInfo.InvariantCulture))
          , EventLogEntryType.Error);
      }
    }

    /// <summary>
    /// Set on the first Dispose call, so the handler is removed at most once; the finalizer path
    /// sets it without removing anything.
    /// </summary>
    bool m_disposed = false;

    ~ESTProcessAgentOnEndOfData()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
      if (!m_disposed)
      {
        if (disposing)
        {
          this.OnEndOfData -= this.ESTProcessAgent_OnEndOfData;
        }
      }
      m_disposed = true;
    }
  }

  public sealed class ESTBackupAndProcessAgentOnSubmittedMessage : RoutingAgent, IDisposable
  {
    #region Fields

    private const string cBackupDone = "ESTBackupDone";

    EmailMessage m_Message;
    DateTime m_StartTime;

    #endregion

    #region Ctor

    public ESTBackupAndProcessAgentOnSubmittedMessage()
    {
      this.OnSubmittedMessage += new SubmittedMessageEventHandler(ESTBackupAgent_OnSubmittedMessage);
    }

    #endregion

    #region OnSubmittedMessage

    void ESTBackupAgent_OnSubmittedMessage(SubmittedMessageEventSource source, QueuedMessageEventArgs e)
    {
      try
      {
        m_StartTime = DateTime.Now;
        // No event source is passed here, unlike in the SMTP receive agent.
        using (var iMail = new Exchange2007Message(e.MailItem, GetRemoteEndPoint(e.MailItem), null))
        {
          m_Message = e.MailItem.Message;
          AngentsShared.BackupAndProcessMessage(iMail);
        }
      }
      catch (Exception ex)
      {
        LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry(
string.Format(CultureInfo.CurrentCulture, 
"Error converting mail: {0}: \r\n{1}\r\nThreadID:{2}",
          e.MailItem.Message.Subject,
          ex.ToString(),
          Thread.CurrentThread.ManagedThreadId.ToString("D4", CultureInfo.InvariantCulture))
          , EventLogEntryType.Error);
      }
    }

    #endregion

    private static IPEndPoint GetRemoteEndPoint(MailItem pMailItem)
    {
      IPAddress ipAddress = null;
      int port = 0;
      switch (pMailItem.InboundDeliveryMethod)
      {
        case DeliveryMethod.ExchangeRpc:
        case DeliveryMethod.Smtp:
          {
            #region SMTP

            //Set in OnEndOfData when mails come from SMTP

            if (pMailItem.Properties.ContainsKey(AngentsShared.cRemoteEndPoint))
            {
              ipAddress = IPAddress.Parse(pMailItem.Properties[AngentsShared.cRemoteEndPoint].ToString());
            }
            else
            {
              IPAddress[] IPAddressList = new IPAddress[0];
              try
              {
                // Socket and argument errors from the lookup are swallowed so the parse fallbacks
                // below can still run.
                IPAddressList = Dns.GetHostEntry(pMailItem.OriginatingDomain).AddressList;
              }
              catch (SocketException)
              {
              }
              catch (ArgumentException)
              {
              }
              if (IPAddressList.Length > 0)
              {
                ipAddress = IPAddressList[0];
              }
              try
              {
                if (ipAddress == null)
                {
                  ipAddress = IPAddress.Parse(pMailItem.OriginatingDomain);
                }
              }
              catch
              {
              }
              if (ipAddress == null)
              {
                ipAddress = IPAddress.Parse("127.0.0.3");
              }
            }
            break;
            #endregion
          }

        case DeliveryMethod.SmtpRelayToMailboxDeliveryGroup:
        case DeliveryMethod.SmtpRelayToTransportSiteGroup:
        default:
          // Relay deliveries and any other delivery method get this fixed loopback address without
          // any lookup.
          ipAddress = IPAddress.Parse("127.0.0.2");
          break;
      }
      return new IPEndPoint(ipAddress, port);
    }

    #region IDisposable Members

    bool m_disposed = false;

    /// <summary>
    /// The finalizer only marks the agent disposed; the handler is removed only through the public
    /// Dispose.
    /// </summary>
    ~ESTBackupAndProcessAgentOnSubmittedMessage()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
      if (!m_disposed)
      {
        if (disposing)
        {
          this.OnSubmittedMessage -= this.ESTBackupAgent_OnSubmittedMessage;
        }
      }
      m_disposed = true;
    }

    #endregion
  }
}
