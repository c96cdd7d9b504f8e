/*
 * Runs one action on the Exchange transport agents, chosen by command-line switch: install,
 * uninstall, enable, disable or list. Switches are tested in a fixed order and the first match
 * returns, so any later switch is ignored. Enable and disable restart the transport service only
 * after they succeed, and a failed install also shows an error dialog. The finally block writes
 * the Done text on every exit from the try, including exceptions. When no switch matches, usage
 * text is printed after it.
 */
namespace Cysaren.ExchangeServerToolbox.Agent
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using Cysaren.ExchangePowershellCommands;
    using Resx = Cysaren.ExchangeServerToolbox.Agent.Properties.Resources;
    using Cysaren.Utils;

    public static class AgentProgram
    {
        [STAThread]
        public static Int32 Main()
        {
            // This runs before the try, so an exception here skips the Done text.
            ESTCommonUtils.InitializeCysarenUtilsCore();
            string errorText;

            try
            {
                ////
                //// **** Usage:
                ////
                ////  ESTAgent /install/uninstall/enable/disable/list/silent 
                ////
                ////
                //// **** Examples:
                ////
                ////  ESTAgent /install     => installs EST Agents
                ////  ESTAgent /uninstall   => uninstalls EST Agents
                ////  ESTAgent /install /silent  => installs EST Agents in silent mode
                ////  ESTAgent /uninstall /silent=>uninstalls EST Agents in silent mode

                errorText = String.Empty;
                // The console setup call is made only when /silent is absent.
                if (!CommandLineParser.ContainsParam("/silent"))
                {
                    Installation.CreateConsoleForWindowsApplication();
                }
                ////
                //// Install EST
                ////
                if (CommandLineParser.IsInstallParam)
                {
                    // The first attempt's error text is kept only if the follow-up check finds the
                    // agents both installed and enabled.
                    errorText = ExchangePowerShellCommands.InstallExchange2007Agents();
                    // The install is run a second time when the agents are not both installed and
                    // enabled, and errorText then holds the second attempt's result.
                    if (!ExchangePowerShellCommands.AreExchange2007AgentsInstalled() ||
                        !ExchangePowerShellCommands.AreExchange2007AgentsEnabled())
                    {
                        errorText = ExchangePowerShellCommands.InstallExchange2007Agents();
                    }

                    // Null or empty error text counts as success, so no dialog is shown and the
                    // exit code is 0.
                    if (String.IsNullOrEmpty(errorText))
                    {
                        return 0;
                    }

                    // A failed install ends with exit code 1 once its dialog is closed.
                    MessageBox.Show(String.Format(CultureInfo.CurrentCulture, Resx.InstallAgentsFailed, errorText), Resx.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return 1;
                }

                ////
                //// Uninstall EST
                ////
                if (CommandLineParser.IsUninstallParam)
                {
                    // The uninstall result is passed through unchanged as the process exit code.
                    return ExchangePowerShellCommands.UnInstallExchange2007Agents();
                }

                ////
                //// Enable EST Agents
                ////
                if (CommandLineParser.ContainsParam("/enable"))
                {
                    // A failure (its text, already printed) ends with exit code 1 and no restart.
                    errorText = ExchangePowerShellCommands.EnableExchange2007Agents();
                    if (!String.IsNullOrEmpty(errorText))
                    {
                        return 1;
                    }
                    // Stop comes before start so the service is restarted after the change, and
                    // this is reached only when enabling returned no error text.
                    AngentsShared.StopMSExchangeTransportService();
                    AngentsShared.StartMSExchangeTransportService();
                    return 0;
                }

                ////
                //// Disable EST Agents
                ////
                if (CommandLineParser.ContainsParam("/disable"))
                {
                    // Mirrors the enable branch, but the error text is tested and then discarded.
                    if (!String.IsNullOrEmpty(ExchangePowerShellCommands.DisableExchange2007Agents()))
                    {
                        return 1;
                    }
                    AngentsShared.StopMSExchangeTransportService();
                    AngentsShared.StartMSExchangeTransportService();
                    return 0;
                }

                ////
                //// List EST Agents
                ////
                if (CommandLineParser.ContainsParam("/list"))
                {
                    // The list call's outcome does not affect the exit code, which is always 0
                    // here.
                    ExchangePowerShellCommands.ListExchange2007Agents();
                    return 0;
                }
            }
            finally
            {
                // This runs before every return in the try block, so for an unmatched switch Done
                // appears before the usage text.
                Console.Write(Resx.Done);
            }

            // Reached when no option matched.
            PrintUsage();
            return 0;
        }

        /// <summary>
        /// Builds the usage text in one StringBuilder, writes it in a single call and then hands
        /// over to the console prompt.
        /// </summary>
        private static void PrintUsage()
        {
            string location = Assembly.GetExecutingAssembly().Location;
            var sb = new StringBuilder();
            sb.AppendLine(" Usage:");
            sb.AppendLine(" The following options are available:");
            // Path.GetFileName strips the directory, so only the executable's own file name
            // appears in the usage and example lines.
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, " \"{0}\" [option]", Path.GetFileName(location)));
            sb.AppendLine(string.Empty);
            sb.AppendLine("  options:");
            sb.AppendLine(string.Empty);
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "   {0}\t\t{1}", "/install", "install/register the Exchange agents"));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "   {0}\t\t{1}", "/uninstall", "uninstall/deregister the Exchange agents"));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "   {0}\t\t{1}", "/enable", "enable the Exchange agents"));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "   {0}\t\t{1}", "/disable", "disable the Exchange agents"));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "   {0}\t\t{1}", "/list", "lists all installed Exchange agents"));

            sb.AppendLine(string.Empty);
            sb.AppendLine(string.Empty);
            sb.AppendLine("Example:");
            sb.AppendLine(string.Empty);
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, " \"{0}\" {1}", Path.GetFileName(location), "/disable"));

            Console.Write(sb.ToString());
            // This is called after the text is written, so the prompt follows the usage listing.
            Installation.ConsoleAskForOption();
        }
    }
}
