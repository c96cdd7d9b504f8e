namespace Cysaren.ExchangePowershellCommands
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Management.Automation;
    using System.Management.Automation.Runspaces;
    using System.Reflection;
    using Cysaren.ExchangeServerToolbox.Agent;
    using Cysaren.ExtensionMethods;
    using Resx = Cysaren.ExchangeServerToolbox.Agent.Properties.Resources;

    /// <summary>
    /// Runs the Exchange 2007/2010 management shell's cmdlets: installs, enables, disables, lists and
    /// uninstalls the toolbox's transport agents, and reads and sets the anti-spam and receive connector settings.
    /// </summary>
    public static class ExchangePowerShellCommands
    {
        /// <summary>
        /// Name and factory of each agent of this assembly.
        /// </summary>
        private static readonly string[][] cAgents =
        {
            new[] { "ExchangeServerToolbox SMTP Agent", typeof(ESTSMTPAgentFactory).FullName },
            new[] { "ExchangeServerToolbox Routing Agent", typeof(ESTRoutingAgentFactory).FullName }
        };

        /// <summary>
        /// Installs and enables the agents that are not; empty on success, else the error and how to install them manually.
        /// </summary>
        public static string InstallExchange2007Agents()
        {
            Console.WriteLine(Resx.InstallAgents);
            string assemblyPath = Assembly.GetExecutingAssembly().Location;
            foreach (string[] agent in cAgents)
            {
                try
                {
                    if (GetAgent(agent[0]) == null)
                        RunCommand("Install-TransportAgent -Name \"{0}\" -TransportAgentFactory \"{1}\" -AssemblyPath \"{2}\"".FormatString(agent[0], agent[1], assemblyPath));
                    RunCommand("Enable-TransportAgent -Identity \"{0}\"".FormatString(agent[0]));
                }
                catch (RuntimeException e)
                {
                    return String.Join(Environment.NewLine, Resx.The0TransportagentCouldNotBeInstalledProperly.FormatString(agent[0]), e.Message,
                        Resx.PleaseTryInstallingManually, Resx.OpenTheExchange20072010Powershell,
                        Resx.TypeInstallTransportAgent + " Install-TransportAgent", Resx.Name + " " + agent[0], Resx.TransportAgentFactory + " " + agent[1], Resx.AssemblyPath + " " + assemblyPath,
                        Resx.TypeEnableTransportAgent + " Enable-TransportAgent", Resx.Identity + " " + agent[0]);
                }
            }
            Console.WriteLine(Resx.SuccessfullInstalled);
            return String.Empty;
        }

        public static bool AreExchange2007AgentsInstalled()
        {
            return cAgents.All(a => GetAgent(a[0]) != null);
        }

        public static bool AreExchange2007AgentsEnabled()
        {
            return cAgents.All(a => GetAgent(a[0]) != null && (bool)GetAgent(a[0]).Properties["Enabled"].Value);
        }

        /// <summary>
        /// Uninstalls the agents; 0 on success, else 1.
        /// </summary>
        public static int UnInstallExchange2007Agents()
        {
            Console.WriteLine(Resx.UninstallAgents);
            return String.IsNullOrEmpty(RunForAgents("Uninstall-TransportAgent -Identity \"{0}\" -Confirm:$false", Resx.SuccessfullUninstalled)) ? 0 : 1;
        }

        /// <summary>
        /// Enables the agents; empty on success, else the error.
        /// </summary>
        public static string EnableExchange2007Agents()
        {
            Console.WriteLine(Resx.EnableAgents);
            return RunForAgents("Enable-TransportAgent -Identity \"{0}\"", Resx.SuccessfullEnabled);
        }

        /// <summary>
        /// Disables the agents; empty on success, else the error.
        /// </summary>
        public static string DisableExchange2007Agents()
        {
            Console.WriteLine(Resx.DisableAgents);
            return RunForAgents("Disable-TransportAgent -Identity \"{0}\" -Confirm:$false", Resx.SuccessfullDisabled);
        }

        /// <summary>
        /// Prints every installed transport agent with its properties.
        /// </summary>
        public static void ListExchange2007Agents()
        {
            try
            {
                foreach (PSObject agent in RunCommand("Get-TransportAgent"))
                {
                    foreach (PSPropertyInfo property in agent.Properties)
                        Console.WriteLine("{0}: {1}", property.Name, property.Value);
                    Console.WriteLine();
                }
            }
            catch (RuntimeException e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Installs Exchange's anti-spam agents where they are not, and switches the recipient filter.
        /// </summary>
        public static void EnableAntispamAgent(bool pEnableRecipientFilter)
        {
            if (!IsAntispamAgentInstalled())
                RunCommand("& \"$env:ExchangeInstallPath\\Scripts\\Install-AntispamAgents.ps1\"");
            RunCommand("Set-RecipientFilterConfig -Enabled $" + pEnableRecipientFilter.ToString().ToLowerInvariant());
        }

        public static bool IsAntispamAgentInstalled()
        {
            return GetAgent("Content Filter Agent") != null;
        }

        public static bool IsRecipientFilterEnabled()
        {
            return (bool)RunCommand("Get-RecipientFilterConfig")[0].Properties["Enabled"].Value;
        }

        /// <summary>
        /// The receive connector's maximum of inbound connections.
        /// </summary>
        public static int MaxInboundConnection
        {
            get { return Convert.ToInt32(RunCommand("Get-ReceiveConnector")[0].Properties["MaxInboundConnection"].Value); }
        }

        /// <summary>
        /// The receive connector's maximum of inbound connections from one source.
        /// </summary>
        public static int MaxInboundConnectionPerSource
        {
            get { return Convert.ToInt32(RunCommand("Get-ReceiveConnector")[0].Properties["MaxInboundConnectionPerSource"].Value); }
        }

        public static void SetMaxInboundConnection(int pValue)
        {
            RunCommand("Get-ReceiveConnector | Set-ReceiveConnector -MaxInboundConnection " + pValue);
        }

        public static void SetMaxInboundConnectionPerSource(int pValue)
        {
            RunCommand("Get-ReceiveConnector | Set-ReceiveConnector -MaxInboundConnectionPerSource " + pValue);
        }

        /// <summary>
        /// Runs the command for each agent of this assembly and prints pSuccess; empty on success, else the printed error.
        /// </summary>
        private static string RunForAgents(string pCommand, string pSuccess)
        {
            try
            {
                foreach (string[] agent in cAgents)
                    RunCommand(pCommand.FormatString(agent[0]));
            }
            catch (RuntimeException e)
            {
                Console.WriteLine(e.Message);
                return e.Message;
            }
            Console.WriteLine(pSuccess);
            return String.Empty;
        }

        /// <summary>
        /// The installed transport agent of that name, or null (also when the shell fails).
        /// </summary>
        private static PSObject GetAgent(string pName)
        {
            try
            {
                return RunCommand("Get-TransportAgent").FirstOrDefault(a => String.Equals(a.Properties["Identity"].Value.ToString(), pName, StringComparison.OrdinalIgnoreCase));
            }
            catch (RuntimeException)
            {
                return null;
            }
        }

        /// <summary>
        /// Runs a command line in a runspace with the Exchange 2007 (else 2010) management snap-in; RuntimeException when it fails.
        /// </summary>
        private static Collection<PSObject> RunCommand(string pCommand)
        {
            RunspaceConfiguration configuration = RunspaceConfiguration.Create();
            PSSnapInException warning;
            try
            {
                configuration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.Admin", out warning);
            }
            catch (PSSnapInException)
            {
                configuration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out warning);
            }
            using (Runspace runspace = RunspaceFactory.CreateRunspace(configuration))
            {
                runspace.Open();
                using (Pipeline pipeline = runspace.CreatePipeline(pCommand))
                {
                    return pipeline.Invoke();
                }
            }
        }
    }
}
