// Stand-in for System.Management.Automation.Runspaces (PowerShell): RunspaceConfiguration with its
// snap-ins, RunspaceFactory, Runspace and Pipeline. A pipeline runs one command line: cmdlets joined
// by "|", each with "-Name value" or "-Name:value" parameters (values may be quoted); the Exchange
// cmdlets need the Exchange management snap-in, added to the configuration or by Add-PSSnapin.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace System.Management.Automation.Runspaces
{
	/// <summary>The snap-ins a runspace starts with.</summary>
	public sealed class RunspaceConfiguration
	{
		internal readonly List<string> SnapIns = new List<string>();

		private RunspaceConfiguration()
		{
		}

		public static RunspaceConfiguration Create()
		{
			return new RunspaceConfiguration();
		}

		/// <summary>Adds a snap-in; only the Exchange management snap-ins are there.</summary>
		public PSSnapInInfo AddPSSnapIn(string name, out PSSnapInException warning)
		{
			warning = null;
			if (!name.StartsWith(ExchangeCmdlets.SnapInPrefix, StringComparison.OrdinalIgnoreCase))
			{
				throw new PSSnapInException("The Windows PowerShell snap-in '" + name + "' is not installed on this machine.");
			}
			SnapIns.Add(name);
			return new PSSnapInInfo(name);
		}
	}

	public static class RunspaceFactory
	{
		public static Runspace CreateRunspace()
		{
			return new Runspace(RunspaceConfiguration.Create());
		}

		public static Runspace CreateRunspace(RunspaceConfiguration runspaceConfiguration)
		{
			return new Runspace(runspaceConfiguration);
		}
	}

	/// <summary>A shell session that runs pipelines once it is open.</summary>
	public sealed class Runspace : IDisposable
	{
		internal readonly RunspaceConfiguration Configuration;
		internal bool IsOpen;

		internal Runspace(RunspaceConfiguration configuration)
		{
			Configuration = configuration;
		}

		public void Open()
		{
			IsOpen = true;
		}

		public void Close()
		{
			IsOpen = false;
		}

		public void Dispose()
		{
			Close();
		}

		public Pipeline CreatePipeline(string command)
		{
			return new Pipeline(this, command);
		}
	}

	/// <summary>One command line to run in a runspace.</summary>
	public sealed class Pipeline : IDisposable
	{
		private readonly Runspace m_Runspace;
		private readonly string m_Command;

		internal Pipeline(Runspace runspace, string command)
		{
			m_Runspace = runspace;
			m_Command = command;
		}

		/// <summary>Runs the command line and returns what its last cmdlet wrote; a failure throws.</summary>
		public Collection<PSObject> Invoke()
		{
			if (!m_Runspace.IsOpen)
			{
				throw new RuntimeException("The runspace is not open.");
			}
			var output = new List<PSObject>();
			foreach (List<string> tokens in Parse(m_Command).Where(t => t.Count > 0))
			{
				if (tokens[0] == "&")
				{
					tokens.RemoveAt(0);
				}
				// A script is called by its path: "...\Scripts\Install-AntispamAgents.ps1".
				string cmdlet = tokens[0].Substring(tokens[0].LastIndexOfAny(new[] { '\\', '/' }) + 1);
				if (cmdlet.EndsWith(".ps1", StringComparison.OrdinalIgnoreCase))
				{
					cmdlet = cmdlet.Substring(0, cmdlet.Length - 4);
				}
				var parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				for (int i = 1; i < tokens.Count; i++)
				{
					string name = "Identity", value = tokens[i];
					if (value.StartsWith("-", StringComparison.Ordinal))
					{
						int colon = value.IndexOf(':');
						name = colon > 0 ? value.Substring(1, colon - 1) : value.Substring(1);
						value = colon > 0 ? value.Substring(colon + 1)
							: i + 1 < tokens.Count && !tokens[i + 1].StartsWith("-", StringComparison.Ordinal) ? tokens[++i] : "$true";
					}
					parameters[name] = value;
				}
				if (cmdlet.Equals("Add-PSSnapin", StringComparison.OrdinalIgnoreCase))
				{
					PSSnapInException warning;
					m_Runspace.Configuration.AddPSSnapIn(parameters.ContainsKey("Name") ? parameters["Name"] : parameters["Identity"], out warning);
					output = new List<PSObject>();
				}
				else if (!m_Runspace.Configuration.SnapIns.Any())
				{
					throw new RuntimeException("The term '" + cmdlet + "' is not recognized as a cmdlet, function, operable program, or script file.");
				}
				else
				{
					output = ExchangeCmdlets.Run(cmdlet, parameters, output);
				}
			}
			return new Collection<PSObject>(output);
		}

		public void Dispose()
		{
		}

		/// <summary>Splits a command line into the tokens of each cmdlet between "|"; quotes group.</summary>
		private static List<List<string>> Parse(string command)
		{
			var commands = new List<List<string>> { new List<string>() };
			var token = new StringBuilder();
			bool inToken = false;
			char quote = '\0';
			foreach (char c in command + " ")
			{
				if (quote != '\0')
				{
					if (c == quote)
						quote = '\0';
					else
						token.Append(c);
				}
				else if (c == '"' || c == '\'')
				{
					quote = c;
					inToken = true;
				}
				else if (char.IsWhiteSpace(c) || c == '|')
				{
					if (inToken)
						commands.Last().Add(token.ToString());
					token.Clear();
					inToken = false;
					if (c == '|')
						commands.Add(new List<string>());
				}
				else
				{
					token.Append(c);
					inToken = true;
				}
			}
			return commands;
		}
	}
}
