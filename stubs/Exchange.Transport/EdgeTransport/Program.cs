// Stand-in for the Exchange 2007/2010 transport service (service MSExchangeTransport, process
// edgetransport). It loads the enabled agents of ExchangeTransport/agents.config (written by the
// PowerShell stand-in) and passes the .eml files dropped into two folders through them: the receive
// folder as if received over SMTP (OnEndOfData, then OnSubmittedMessage), the pickup folder as if
// submitted without SMTP (OnSubmittedMessage). An optional envelope heads each file, as lines
// "X-Sender: a", "X-Receiver: b" (repeated), "X-Client-Address: ip", "X-Originating-Domain: d". The
// outcome is written next to the file, which is removed: NAME.delivered.eml (envelope and content),
// NAME.dropped.eml (no recipient left), NAME.rejected.txt (the SMTP response) or NAME.error.txt.
// It runs until it is stopped; "/install" registers it as the service MSExchangeTransport.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Routing;
using Microsoft.Exchange.Data.Transport.Smtp;
using Microsoft.Win32;

namespace Microsoft.Exchange.Transport
{
	internal static class Program
	{
		private static readonly string[] cEnvelopeFields = { "X-Sender", "X-Receiver", "X-Client-Address", "X-Originating-Domain" };
		private static readonly SmtpServer m_Server = new SmtpServer();
		private static readonly List<SmtpReceiveAgentFactory> m_ReceiveAgentFactories = new List<SmtpReceiveAgentFactory>();
		private static readonly List<RoutingAgentFactory> m_RoutingAgentFactories = new List<RoutingAgentFactory>();

		private static int Main(string[] args)
		{
			if (args.Contains("/install"))
			{
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\MSExchangeTransport"))
				{
					key.SetValue("ImagePath", Assembly.GetEntryAssembly().Location);
					key.SetValue("DisplayName", "Microsoft Exchange Transport");
					key.SetValue("Start", 2);
				}
				return 0;
			}
			LoadAgents();
			string receive = GetFolder("ReceiveDirectory"), pickup = GetFolder("PickupDirectory");
			Console.WriteLine("Receiving from {0}, picking up from {1}", receive, pickup);
			while (true)
			{
				foreach (string file in Directory.GetFiles(receive, "*.eml").Where(IsInput).OrderBy(f => f))
				{
					Transport(file, true);
				}
				foreach (string file in Directory.GetFiles(pickup, "*.eml").Where(IsInput).OrderBy(f => f))
				{
					Transport(file, false);
				}
				Thread.Sleep(500);
			}
		}

		private static string GetFolder(string setting)
		{
			string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings[setting]);
			Directory.CreateDirectory(folder);
			return folder;
		}

		private static bool IsInput(string file)
		{
			return !file.EndsWith(".delivered.eml", StringComparison.OrdinalIgnoreCase) && !file.EndsWith(".dropped.eml", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Creates the factories of the enabled agents, in priority order.</summary>
		private static void LoadAgents()
		{
			foreach (TransportAgentConfiguration.Agent agent in TransportAgentConfiguration.Load().Agents.Where(a => a.Enabled))
			{
				try
				{
					if (string.IsNullOrEmpty(agent.AssemblyPath))
					{
						Console.WriteLine("Agent {0}: built into Exchange, not run by this stand-in", agent.Name);
						continue;
					}
					object factory = Activator.CreateInstance(Assembly.LoadFrom(agent.AssemblyPath).GetType(agent.TransportAgentFactory, true));
					if (factory is SmtpReceiveAgentFactory)
					{
						m_ReceiveAgentFactories.Add((SmtpReceiveAgentFactory)factory);
					}
					else
					{
						m_RoutingAgentFactories.Add((RoutingAgentFactory)factory);
					}
					Console.WriteLine("Agent {0}: loaded", agent.Name);
				}
				catch (Exception e)
				{
					Console.WriteLine("Agent {0}: failed to load: {1}", agent.Name, e);
				}
			}
		}

		/// <summary>Passes one dropped file through the agents and writes its outcome.</summary>
		private static void Transport(string file, bool smtp)
		{
			string stem = file.Substring(0, file.Length - ".eml".Length);
			byte[] data = File.ReadAllBytes(file);
			File.Delete(file);
			try
			{
				var envelope = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
				int start = ReadEnvelope(data, envelope);
				byte[] content = new byte[data.Length - start];
				Array.Copy(data, start, content, 0, content.Length);
				var mime = MimeKit.MimeMessage.Load(new MemoryStream(content));
				string from = GetEnvelope(envelope, "X-Sender").FirstOrDefault() ?? mime.From.Mailboxes.Select(m => m.Address).FirstOrDefault() ?? string.Empty;
				var item = new MailItem(content, new RoutingAddress(from), smtp ? DeliveryMethod.Smtp : DeliveryMethod.ExchangeRpc,
					GetEnvelope(envelope, "X-Originating-Domain").FirstOrDefault() ?? from.Substring(from.IndexOf('@') + 1));
				List<string> recipients = GetEnvelope(envelope, "X-Receiver");
				foreach (string recipient in recipients.Count > 0 ? recipients : mime.To.Mailboxes.Concat(mime.Cc.Mailboxes).Concat(mime.Bcc.Mailboxes).Select(m => m.Address).ToList())
				{
					item.Recipients.Add(new RoutingAddress(recipient));
				}
				if (smtp)
				{
					var source = new ReceiveMessageEventSource();
					var session = new SmtpSession(new IPEndPoint(IPAddress.Parse(GetEnvelope(envelope, "X-Client-Address").FirstOrDefault() ?? "127.0.0.1"), 0));
					foreach (SmtpReceiveAgentFactory factory in m_ReceiveAgentFactories)
					{
						RunAgent(factory.CreateAgent(m_Server), agent => agent.RaiseEndOfData(source, new EndOfDataEventArgs(item, session)));
						if (source.Rejected.HasValue)
						{
							File.WriteAllText(stem + ".rejected.txt", source.Rejected.Value + "\r\n");
							Console.WriteLine("{0}: rejected: {1}", file, source.Rejected.Value);
							return;
						}
					}
				}
				foreach (RoutingAgentFactory factory in m_RoutingAgentFactories.Where(f => item.Recipients.Count > 0))
				{
					RunAgent(factory.CreateAgent(m_Server), agent => agent.RaiseSubmittedMessage(new SubmittedMessageEventSource(), new QueuedMessageEventArgs(item)));
				}
				var output = new StringBuilder("X-Sender: " + item.FromAddress + "\r\n");
				foreach (EnvelopeRecipient recipient in item.Recipients)
				{
					output.Append("X-Receiver: " + recipient.Address + "\r\n");
				}
				File.WriteAllBytes(stem + (item.Recipients.Count > 0 ? ".delivered.eml" : ".dropped.eml"), Encoding.ASCII.GetBytes(output.ToString()).Concat(item.MimeContent).ToArray());
				Console.WriteLine("{0}: {1}", file, item.Recipients.Count > 0 ? "delivered to " + string.Join(", ", item.Recipients.Select(r => r.Address)) : "dropped");
			}
			catch (Exception e)
			{
				File.WriteAllText(stem + ".error.txt", e.ToString());
				Console.WriteLine("{0}: error: {1}", file, e);
			}
		}

		/// <summary>Raises one agent's event; an agent's exception is logged, as the mail goes on.</summary>
		private static void RunAgent<T>(T agent, Action<T> raise)
		{
			try
			{
				raise(agent);
			}
			catch (Exception e)
			{
				Console.WriteLine("Agent {0} failed: {1}", agent.GetType().FullName, e);
			}
			finally
			{
				(agent as IDisposable)?.Dispose();
			}
		}

		/// <summary>Reads the envelope lines that head the file; returns where the mail starts.</summary>
		private static int ReadEnvelope(byte[] data, Dictionary<string, List<string>> envelope)
		{
			int start = 0;
			for (int end; (end = Array.IndexOf(data, (byte)'\n', start)) >= 0; start = end + 1)
			{
				string line = Encoding.ASCII.GetString(data, start, end - start);
				int colon = line.IndexOf(':');
				if (colon < 0 || !cEnvelopeFields.Contains(line.Substring(0, colon), StringComparer.OrdinalIgnoreCase))
				{
					break;
				}
				GetEnvelope(envelope, line.Substring(0, colon)).Add(line.Substring(colon + 1).Trim());
			}
			return start;
		}

		private static List<string> GetEnvelope(Dictionary<string, List<string>> envelope, string field)
		{
			List<string> values;
			if (!envelope.TryGetValue(field, out values))
			{
				envelope[field] = values = new List<string>();
			}
			return values;
		}
	}
}
