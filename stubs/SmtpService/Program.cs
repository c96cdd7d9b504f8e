// Stand-in for the IIS SMTP service (SMTPSVC) of an Exchange 2003 server, with the services its
// install registers for the service-control stand-in: IISADMIN (which SMTPSVC depends on) and
// MSExchangeIS (by which the product tells Exchange 2003), both only waiting to be stopped.
// SMTPSVC accepts mail on 127.0.0.1 (port: the setting Port), wraps each mail in a MailMsg,
// calls the sinks bound in SEO (stubs/SEO) to the OnArrival event of its source and then delivers
// the mail to <MailRoot>/Drop (or Badmail), or drops it, by the status the sinks set.
//   smtpsvc.exe /install | /uninstall   register | remove the three services and the SEO source
//   smtpsvc.exe [SMTPSVC | IISADMIN | MSExchangeIS]   run as that service until stopped (SIGTERM)
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Exchange.Transport.EventInterop;
using Microsoft.Win32;
using SEO;
using SEOLib;

namespace SmtpService
{
    public static class Program
    {
        /// <summary>
        /// SEO source type of the SMTP service; its source for virtual server n has the ID
        /// CEventUtil.GetIndexedGUID(SourceBaseId, n).
        /// </summary>
        public const string SourceTypeId = "{FB65C4DC-E468-11D1-AA67-00C04FA345F6}";
        public const string SourceBaseId = "{1B3C0666-E470-11D1-AA67-00C04FA345F6}";

        /// <summary>
        /// Event type of the OnArrival bindings (the submission event).
        /// </summary>
        public const string OnArrivalId = "{FF3CAA23-00B9-11D2-9DFB-00C04FA322BA}";

        /// <summary>
        /// Property range of the content filter, whose first property is the SCL.
        /// </summary>
        static Guid ContentFilterProperties = new Guid("{7DCC70E8-F06A-42ed-89EE-DCD2FBAD95A4}");

        // Message properties (IMMPID numbers) that an arriving mail gets.
        const uint SenderAddressSMTP = 4098, ConnectionIPAddress = 4105, ArrivalTime = 4115, MessageStatus = 4116,
            HrCatStatus = 4122, SizeHint = 4127, ContentType = 4145;
        static readonly Dictionary<uint, string> HeaderProperties = new Dictionary<uint, string>
        {
            { 4128, "Message-ID" }, { 4129, "Subject" }, { 4130, "From" }, { 4131, "To" }, { 4132, "Cc" }, { 4133, "Bcc" }, { ContentType, "Content-Type" }
        };

        // Message status values that end a mail without delivery, or put it in Badmail.
        const uint AbortDelivery = 2, BadMail = 3, AbandonDelivery = 6;

        static readonly string[] Services = { "IISADMIN", "SMTPSVC", "MSExchangeIS" };
        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        static readonly string MailRoot = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), ConfigurationManager.AppSettings["MailRoot"]);

        public static void Main(string[] args)
        {
            string name = args.Length > 0 ? args[0] : "SMTPSVC";
            if (name == "/install" || name == "/uninstall")
            {
                foreach (string service in Services)
                {
                    Registry.LocalMachine.DeleteSubKeyTree(@"SYSTEM\CurrentControlSet\Services\" + service, false);
                }
                if (name == "/install")
                {
                    Install();
                }
                return;
            }
            if (name != "SMTPSVC")
            {
                Thread.Sleep(Timeout.Infinite);
            }
            Bindings();
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(ConfigurationManager.AppSettings["Port"]));
            listener.Start();
            Console.WriteLine("SMTPSVC listening on " + listener.LocalEndpoint);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Session(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Registers the services (ImagePath: this program with the service's name) and the SMTP
        /// source in SEO.
        /// </summary>
        static void Install()
        {
            foreach (string service in Services)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\" + service))
                {
                    key.SetValue("ImagePath", "\"" + typeof(Program).Assembly.Location + "\" " + service);
                    key.SetValue("DisplayName", service);
                    key.SetValue("Start", 2);
                    if (service == "SMTPSVC")
                    {
                        key.SetValue("DependOnService", new[] { "IISADMIN" });
                    }
                }
            }
            Bindings();
            Console.WriteLine("Registered " + string.Join(", ", Services) + " and the SEO source of SMTP virtual server 1.");
        }

        /// <summary>
        /// The OnArrival bindings of SMTP virtual server 1; its SEO source type and source are made
        /// where they are missing.
        /// </summary>
        static IEventBindings Bindings()
        {
            IEventSourceType sourceType = new EventManager().SourceTypes.Add(SourceTypeId);
            sourceType.let_DisplayName("SMTP Protocol");
            IEventSource source = sourceType.Sources.Add(new EventUtil().GetIndexedGUID(SourceBaseId, 1));
            if (source.get_DisplayName().Length == 0)
            {
                source.let_DisplayName("smtpsvc 1");
                source.Save();
            }
            return source.GetBindingManager().Bindings(OnArrivalId);
        }

        /// <summary>
        /// One SMTP connection: HELO/EHLO, MAIL, RCPT, DATA, RSET, NOOP, QUIT.
        /// </summary>
        static void Session(TcpClient pClient)
        {
            using (pClient)
            using (NetworkStream stream = pClient.GetStream())
            {
                var reader = new StreamReader(stream, Latin1);
                var writer = new StreamWriter(stream, Latin1) { AutoFlush = true, NewLine = "\r\n" };
                string sender = "";
                var recipients = new List<string>();
                writer.WriteLine("220 localhost SMTP service ready");
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    string verb = line.Split(' ', ':')[0].ToUpperInvariant();
                    string address = Regex.Match(line, @":\s*<?([^\s>]*)").Groups[1].Value;
                    if (verb == "HELO" || verb == "EHLO")
                    {
                        writer.WriteLine("250 localhost");
                    }
                    else if (verb == "MAIL" || verb == "RSET")
                    {
                        sender = verb == "MAIL" ? address : "";
                        recipients.Clear();
                        writer.WriteLine("250 OK");
                    }
                    else if (verb == "RCPT")
                    {
                        recipients.Add(address);
                        writer.WriteLine("250 OK");
                    }
                    else if (verb == "DATA")
                    {
                        writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        var content = new StringBuilder();
                        while ((line = reader.ReadLine()) != null && line != ".")
                        {
                            content.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
                        }
                        Arrive(Latin1.GetBytes(content.ToString()), sender, recipients, ((IPEndPoint)pClient.Client.RemoteEndPoint).Address.ToString());
                        recipients.Clear();
                        writer.WriteLine("250 Queued mail for delivery");
                    }
                    else if (verb == "NOOP")
                    {
                        writer.WriteLine("250 OK");
                    }
                    else if (verb == "QUIT")
                    {
                        writer.WriteLine("221 Bye");
                        break;
                    }
                    else
                    {
                        writer.WriteLine("500 Unknown command");
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the mail in a MailMsg, calls the enabled OnArrival sinks whose rule fits and
        /// delivers the result.
        /// </summary>
        static void Arrive(byte[] pContent, string pSender, List<string> pRecipients, string pRemoteIp)
        {
            var msg = new MailMsg();
            uint written;
            msg.WriteContent(0, (uint)pContent.Length, out written, pContent, null);
            PutString(msg, SenderAddressSMTP, pSender);
            PutString(msg, ConnectionIPAddress, pRemoteIp);
            PutString(msg, ArrivalTime, DateTime.UtcNow.ToString("R"));
            PutDWORD(msg, MessageStatus, 0);
            PutDWORD(msg, HrCatStatus, 0);
            PutDWORD(msg, SizeHint, written);
            string header = Latin1.GetString(pContent).Split(new[] { "\r\n\r\n" }, 2, StringSplitOptions.None)[0];
            foreach (KeyValuePair<uint, string> property in HeaderProperties)
            {
                Match field = Regex.Match(header, "^" + property.Value + @"[ \t]*:[ \t]*([^\r\n]*(\r\n[ \t][^\r\n]*)*)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                if (field.Success)
                {
                    PutString(msg, property.Key, field.Groups[1].Value.Replace("\r\n", "").Trim());
                }
            }
            IMailMsgRecipientsAdd recipients;
            msg.AllocNewList(out recipients);
            foreach (string recipient in pRecipients)
            {
                uint index;
                recipients.AddSMTPRecipient(recipient, out index);
            }
            msg.WriteList(recipients);

            foreach (IEventBinding binding in Bindings())
            {
                if (binding.Enabled && RuleFits(binding, pSender, pRecipients))
                {
                    try
                    {
                        ((IMailTransportSubmission)new EventManager().CreateSink(binding, null)).OnMessageSubmission(msg, null, IntPtr.Zero);
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("Sink " + binding.DisplayName + " failed: " + ex);
                    }
                }
            }
            Deliver(msg);
        }

        /// <summary>
        /// Whether the binding's Rule ("MAIL FROM=pattern" and "RCPT TO=pattern" conditions, ';'
        /// between them, '*' for any text) fits one address of the mail; no rule fits every mail.
        /// </summary>
        static bool RuleFits(IEventBinding pBinding, string pSender, List<string> pRecipients)
        {
            object name = "Rule";
            string rule = pBinding.SourceProperties.Item(ref name) as string;
            if (string.IsNullOrEmpty(rule))
            {
                return true;
            }
            foreach (string condition in rule.Split(';'))
            {
                string[] parts = condition.Split(new[] { '=' }, 2);
                var pattern = new Regex("^" + Regex.Escape(parts[1].Trim()).Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase);
                string command = parts[0].Trim().ToUpperInvariant();
                if ((command == "MAIL FROM" && pattern.IsMatch(pSender)) || (command == "RCPT TO" && pRecipients.Any(pattern.IsMatch)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the mail with x-sender, x-receiver, x-message-status (and x-scl when the content
        /// filter set it) lines before its content to Drop (Badmail for status BadMail); a mail
        /// with status AbortDelivery or AbandonDelivery, or without recipients, is dropped.
        /// </summary>
        static void Deliver(MailMsg pMsg)
        {
            uint status = BitConverter.ToUInt32(GetProperty(pMsg, MessageStatus), 0);
            uint count;
            pMsg.Count(out count);
            if (status == AbortDelivery || status == AbandonDelivery || count == 0)
            {
                Console.WriteLine("Dropped a mail (status " + status + ", " + count + " recipients).");
                return;
            }
            var envelope = new StringBuilder("x-sender: " + Latin1.GetString(GetProperty(pMsg, SenderAddressSMTP)).TrimEnd('\0') + "\r\n");
            for (uint i = 0; i < count; i++)
            {
                var name = new StringBuilder(1024);
                pMsg.Item(i, 0, 1024, name);
                envelope.Append("x-receiver: " + name + "\r\n");
            }
            envelope.Append("x-message-status: " + status + "\r\n");
            uint sclId;
            pMsg.AllocPropIDRange(ref ContentFilterProperties, 100, out sclId);
            byte[] scl = GetProperty(pMsg, sclId);
            if (scl != null)
            {
                envelope.Append("x-scl: " + BitConverter.ToInt32(scl, 0) + "\r\n");
            }
            uint size, read;
            pMsg.GetContentSize(out size, null);
            byte[] content = new byte[size];
            GCHandle buffer = GCHandle.Alloc(content, GCHandleType.Pinned);
            try
            {
                pMsg.ReadContent(0, size, out read, buffer.AddrOfPinnedObject(), null);
            }
            finally
            {
                buffer.Free();
            }
            string folder = Path.Combine(MailRoot, status == BadMail ? "Badmail" : "Drop");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".eml");
            File.WriteAllBytes(file, Latin1.GetBytes(envelope.ToString()).Concat(content).ToArray());
            Console.WriteLine("Delivered " + file);
        }

        static void PutString(MailMsg pMsg, uint pPropId, string pValue)
        {
            byte[] value = Latin1.GetBytes(pValue + "\0");
            pMsg.PutProperty(pPropId, (uint)value.Length, value);
        }

        static void PutDWORD(MailMsg pMsg, uint pPropId, uint pValue)
        {
            pMsg.PutProperty(pPropId, 4, BitConverter.GetBytes(pValue));
        }

        /// <summary>
        /// The value of a property, null when it is not set.
        /// </summary>
        static byte[] GetProperty(MailMsg pMsg, uint pPropId)
        {
            uint length;
            byte[] value = new byte[1024];
            try
            {
                pMsg.GetProperty(pPropId, (uint)value.Length, out length, value);
            }
            catch (COMException ex) when (ex.ErrorCode == MailMsg.PropNotFound)
            {
                return null;
            }
            return value.Take((int)length).ToArray();
        }
    }
}
