// Stand-in's own file, no Exchange type: the agent configuration of the transport stand-in, kept in
// ExchangeTransport/agents.config beside this assembly. The PowerShell stand-in's transport-agent and
// connector cmdlets write it; the transport stand-in (edgetransport.exe) reads it when it starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Exchange.Data.Transport
{
	/// <summary>The installed agents in priority order, the receive connector and the recipient filter.</summary>
	internal sealed class TransportAgentConfiguration
	{
		/// <summary>The folder of the transport stand-in: its configuration and its mail folders.</summary>
		internal static readonly string Folder = Path.Combine(Path.GetDirectoryName(typeof(TransportAgentConfiguration).Assembly.Location), "ExchangeTransport");

		internal static readonly string FilePath = Path.Combine(Folder, "agents.config");

		internal sealed class Agent
		{
			internal string Name, TransportAgentFactory, AssemblyPath;
			internal bool Enabled;
		}

		/// <summary>Highest priority first; an agent's priority is its position, from 1.</summary>
		internal List<Agent> Agents = new List<Agent>();
		internal int MaxInboundConnection = 5000;
		internal int MaxInboundConnectionPerSource = 100;
		internal bool RecipientFilterEnabled;

		internal static TransportAgentConfiguration Load()
		{
			var configuration = new TransportAgentConfiguration();
			if (!File.Exists(FilePath))
			{
				return configuration;
			}
			XElement root = XDocument.Load(FilePath).Root;
			configuration.MaxInboundConnection = (int)root.Element("receiveConnector").Attribute("maxInboundConnection");
			configuration.MaxInboundConnectionPerSource = (int)root.Element("receiveConnector").Attribute("maxInboundConnectionPerSource");
			configuration.RecipientFilterEnabled = (bool)root.Element("recipientFilter").Attribute("enabled");
			configuration.Agents = root.Elements("agent").OrderBy(a => (int)a.Attribute("priority")).Select(a => new Agent
			{
				Name = (string)a.Attribute("name"),
				TransportAgentFactory = (string)a.Attribute("transportAgentFactory"),
				AssemblyPath = (string)a.Attribute("assemblyPath"),
				Enabled = (bool)a.Attribute("enabled")
			}).ToList();
			return configuration;
		}

		internal void Save()
		{
			Directory.CreateDirectory(Folder);
			new XDocument(new XElement("transportAgents",
				Agents.Select((a, i) => new XElement("agent",
					new XAttribute("name", a.Name),
					new XAttribute("transportAgentFactory", a.TransportAgentFactory),
					new XAttribute("assemblyPath", a.AssemblyPath),
					new XAttribute("enabled", a.Enabled),
					new XAttribute("priority", i + 1))),
				new XElement("receiveConnector",
					new XAttribute("maxInboundConnection", MaxInboundConnection),
					new XAttribute("maxInboundConnectionPerSource", MaxInboundConnectionPerSource)),
				new XElement("recipientFilter", new XAttribute("enabled", RecipientFilterEnabled)))).Save(FilePath);
		}

		/// <summary>The agent of that name, or an error as the shell gives it.</summary>
		internal Agent Find(string identity)
		{
			Agent agent = Agents.FirstOrDefault(a => string.Equals(a.Name, identity, StringComparison.OrdinalIgnoreCase));
			if (agent == null)
			{
				throw new InvalidOperationException("Transport agent \"" + identity + "\" isn't found.");
			}
			return agent;
		}
	}
}
