// Stand-in for the Exchange management shell's cmdlets (snap-in Microsoft.Exchange.Management.PowerShell.*):
// the transport-agent, receive-connector, anti-spam and recipient-filter cmdlets, run over the transport
// stand-in's agent configuration (ExchangeTransport/agents.config beside Microsoft.Exchange.Data.Transport.dll).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Exchange.Data.Transport;
using Agent = Microsoft.Exchange.Data.Transport.TransportAgentConfiguration.Agent;

namespace System.Management.Automation
{
	internal static class ExchangeCmdlets
	{
		internal const string SnapInPrefix = "Microsoft.Exchange.Management.PowerShell.";

		/// <summary>The agents Install-AntispamAgents adds; built into Exchange, so they have no assembly here.</summary>
		private static readonly string[] cAntispamAgents = { "Connection Filtering Agent", "Content Filter Agent", "Sender Id Agent", "Sender Filter Agent", "Recipient Filter Agent", "Protocol Analysis Agent" };

		/// <summary>Runs one cmdlet with its parameters and the previous cmdlet's output; returns its output.</summary>
		internal static List<PSObject> Run(string cmdlet, Dictionary<string, string> parameters, List<PSObject> input)
		{
			var output = new List<PSObject>();
			try
			{
				TransportAgentConfiguration configuration = TransportAgentConfiguration.Load();
				// -Identity, or the identities of the objects piped in.
				List<string> identities = parameters.ContainsKey("Identity") ? new List<string> { parameters["Identity"] } : input.Select(o => o.ToString()).ToList();
				switch (cmdlet.ToLowerInvariant())
				{
					case "install-transportagent":
						string name = parameters["Name"], assemblyPath = parameters["AssemblyPath"], factory = parameters["TransportAgentFactory"];
						if (configuration.Agents.Any(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)))
						{
							throw new InvalidOperationException("Transport agent \"" + name + "\" already exists.");
						}
						Assembly.LoadFrom(assemblyPath).GetType(factory, true);
						configuration.Agents.Add(new Agent { Name = name, TransportAgentFactory = factory, AssemblyPath = assemblyPath });
						output.Add(AgentObject(configuration, configuration.Agents.Last()));
						break;
					case "uninstall-transportagent":
						identities.ForEach(i => configuration.Agents.Remove(configuration.Find(i)));
						break;
					case "enable-transportagent":
					case "disable-transportagent":
						identities.ForEach(i => configuration.Find(i).Enabled = cmdlet.StartsWith("enable", StringComparison.OrdinalIgnoreCase));
						break;
					case "get-transportagent":
						output.AddRange((parameters.ContainsKey("Identity") ? identities.Select(configuration.Find) : configuration.Agents).Select(a => AgentObject(configuration, a)).ToList());
						break;
					case "set-transportagent":
						foreach (Agent agent in identities.Select(configuration.Find).ToList())
						{
							configuration.Agents.Remove(agent);
							configuration.Agents.Insert(Math.Min(Math.Max(int.Parse(parameters["Priority"]), 1), configuration.Agents.Count + 1) - 1, agent);
						}
						break;
					case "install-antispamagents":
						configuration.Agents.AddRange(cAntispamAgents.Where(n => !configuration.Agents.Any(a => a.Name == n))
							.Select(n => new Agent { Name = n, TransportAgentFactory = string.Empty, AssemblyPath = string.Empty, Enabled = true }).ToList());
						break;
					// There is always exactly one connector, named after the machine, and
					// -Identity is ignored, whereas Exchange lists every receive connector on the
					// server.
					case "get-receiveconnector":
						output.Add(new PSObject(new PSPropertyInfo("Identity", "Default " + Environment.MachineName), new PSPropertyInfo("Name", "Default " + Environment.MachineName),
							new PSPropertyInfo("MaxInboundConnection", configuration.MaxInboundConnection), new PSPropertyInfo("MaxInboundConnectionPerSource", configuration.MaxInboundConnectionPerSource)));
						break;
					case "set-receiveconnector":
						// Both limits are kept once for the whole configuration and -Identity is
						// ignored, whereas Exchange sets them on each connector separately.
						configuration.MaxInboundConnection = parameters.ContainsKey("MaxInboundConnection") ? int.Parse(parameters["MaxInboundConnection"]) : configuration.MaxInboundConnection;
						configuration.MaxInboundConnectionPerSource = parameters.ContainsKey("MaxInboundConnectionPerSource") ? int.Parse(parameters["MaxInboundConnectionPerSource"]) : configuration.MaxInboundConnectionPerSource;
						break;
					case "get-recipientfilterconfig":
						// Only Identity and Enabled are given, whereas Exchange's recipient filter
						// configuration object carries many more settings.
						output.Add(new PSObject(new PSPropertyInfo("Identity", "RecipientFilterConfig"), new PSPropertyInfo("Enabled", configuration.RecipientFilterEnabled)));
						break;
					case "set-recipientfilterconfig":
						configuration.RecipientFilterEnabled = IsTrue(parameters["Enabled"]);
						break;
					default:
						throw new RuntimeException("The term '" + cmdlet + "' is not recognized as a cmdlet, function, operable program, or script file.");
				}
				if (!cmdlet.StartsWith("Get-", StringComparison.OrdinalIgnoreCase))
				{
					configuration.Save();
				}
			}
			catch (KeyNotFoundException e)
			{
				throw new RuntimeException(cmdlet + ": a mandatory parameter is missing.", e);
			}
			catch (Exception e) when (!(e is RuntimeException))
			{
				throw new RuntimeException(cmdlet + ": " + e.Message, e);
			}
			return output;
		}

		private static PSObject AgentObject(TransportAgentConfiguration configuration, Agent agent)
		{
			return new PSObject(new PSPropertyInfo("Identity", agent.Name), new PSPropertyInfo("Name", agent.Name), new PSPropertyInfo("Enabled", agent.Enabled),
				new PSPropertyInfo("Priority", configuration.Agents.IndexOf(agent) + 1), new PSPropertyInfo("TransportAgentFactory", agent.TransportAgentFactory),
				new PSPropertyInfo("AssemblyPath", agent.AssemblyPath));
		}

		/// <summary>$true, true or 1.</summary>
		private static bool IsTrue(string value)
		{
			return value.TrimStart('$').Equals("true", StringComparison.OrdinalIgnoreCase) || value == "1";
		}
	}
}
