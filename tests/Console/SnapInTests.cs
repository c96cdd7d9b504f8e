/*
 * Starts the program executables as child processes and also drives the snap-in classes inside the
 * test process. The install test points Mono's registry at a fresh temp folder through
 * MONO_REGISTRY_PATH. It registers mmc.exe and the service, installs the snap-in and checks its
 * registry values file. It then starts the console, sends keys to its window through xdotool,
 * kills the console and uninstalls. The in-process test builds ESTMMC3SnapIn, checks its node tree
 * and triggers the root's actions, which start and stop the service, save and discard settings,
 * and check for an update. At the end it shuts the snap-in down and uninstalls the service.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.ESTMMC3;
using Cysaren.ExchangeServerToolbox.MMC3;
using Cysaren.ServiceProcess;
using Microsoft.ManagementConsole;
using Xunit;
using Action = Microsoft.ManagementConsole.Action;

namespace Cysaren.Tests.Console
{
    /// <summary>
    /// ESTMMC.exe and the snap-in in the MMC stand-in: registration and the console start, the
    /// tree and the actions of its nodes.
    /// </summary>
    public class SnapInTests
    {
        /// <summary>
        /// Registry path of the snap-in's registration under LocalMachine, keyed by the snap-in's
        /// GUID.
        /// </summary>
        const string cSnapInKey = @"SOFTWARE\Microsoft\MMC\SnapIns\FX:" + MMCConstants.cSnapInGUID;

        /// <summary>
        /// Starts a program, reads all of its standard output and then waits for it to exit;
        /// reading before waiting keeps a full output pipe from blocking the child.
        /// </summary>
        static string Run(string pExe, string pArguments)
        {
            using (Process process = Programs.Start(pExe, pArguments))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void InstallOpensTheConsoleAndUninstall()
        {
            // A machine of its own for the programs (Mono's registry in a folder): no Exchange 2003
            // stand-in, whose 32-bit registration a 64-bit Mono cannot do.
            string registry = Path.Combine(Path.GetTempPath(), "est-registry-" + Guid.NewGuid().ToString("N"));
            // Mono keeps each key as a folder with a values.xml file, so the key path is
            // lowercased and its backslashes become slashes to reach that file.
            string snapInValues = Path.Combine(registry, "LocalMachine", cSnapInKey.ToLowerInvariant().Replace('\\', '/'), "values.xml");
            // Set before any child starts, so every program launched below inherits this registry
            // folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
            try
            {
                // The snap-in is installed only after the console and the service are registered.
                Run("mmc.exe", "/register");
                Run("ESTService.exe", "/install /silent");
                // The 32-bit registration runs in EST32BITHost.exe, which writes to the same output.
                string output = Run("ESTMMC.exe", "/install /silent");
                Assert.Contains("Installing for 64 bit MMC", output);
                Assert.Contains("This is no 32 bit process", output);
                // The registration's values must name ESTMMC.exe in the bin folder.
                Assert.Contains(Path.Combine(Programs.BinFolder, "ESTMMC.exe"), File.ReadAllText(snapInValues));

                using (Process start = Programs.Start("ESTMMC.exe"))
                {
                    // The launcher prints the .msc it opens and exits; the console runs as a
                    // separate mmc.exe process, which is then found by its command line.
                    Assert.Contains("ExchangeServerToolbox.msc", start.StandardOutput.ReadLine());
                    start.WaitForExit();
                }
                int console = Programs.Retry(() => Programs.ProcessesWith(Path.Combine(Programs.BinFolder, "mmc.exe"), Path.Combine(Programs.BinFolder, "ExchangeServerToolbox.msc")).Single());
                try
                {
                    // xdotool searches windows by title; the first line of its output is the
                    // console window's id, and int.Parse throws until a number comes back.
                    int window = Programs.Retry(() => int.Parse(Programs.XDoTool("search --name \"ExchangeServerToolbox - \\[Exchange Server Toolbox\\]\"").Split('\n')[0]));

                    // Ctrl+Shift+A in the event log's list opens the admin dialog, again once Escape closed it
                    // (the keys go to the console's window, which the dialog does not take them from).
                    Programs.Retry(() => int.Parse(Programs.XDoTool("windowfocus --sync " + window + " mousemove --window " + window + " 87 134 click 1 sleep 1 search --name \"\\[Event log\\]\"").Split('\n')[0]));
                    // The click at 87 134 before the loop must bring up a window titled with
                    // [Event log]. Each of the two rounds clicks into the list, presses
                    // Ctrl+Shift+A, waits for the Admin options window, presses Escape and waits
                    // until no window has that title, so the second round proves the dialog opens
                    // again.
                    for (int round = 0; round < 2; round++)
                    {
                        Programs.Retry(() => int.Parse(Programs.XDoTool("mousemove --window " + window + " 500 300 click 1 sleep 0.5 key ctrl+shift+a sleep 2 search --name \"^Admin options$\"").Split('\n')[0]));
                        Programs.XDoTool("key Escape");
                        // Empty search output means the dialog is gone; the throw makes the
                        // attempt fail while it stays open.
                        Programs.Retry(() => Programs.XDoTool("search --name \"^Admin options$\"").Length == 0 ? round : throw new Exception("Admin options still open"));
                    }
                }
                finally
                {
                    // Kills the console and any EST32BITHost.exe even after a failed check;
                    // GetProcessById throws ArgumentException for a process that already exited,
                    // and that is ignored.
                    foreach (int id in Programs.ProcessesWith(Path.Combine(Programs.BinFolder, "EST32BITHost.exe")).Concat(new[] { console }))
                    {
                        try
                        {
                            Process.GetProcessById(id).Kill();
                        }
                        catch (ArgumentException)
                        {
                            // It ended meanwhile.
                        }
                    }
                }

                // Uninstalling must remove the registration's values file.
                Run("ESTMMC.exe", "/uninstall /silent");
                Assert.False(File.Exists(snapInValues));
            }
            finally
            {
                // The variable is cleared before the folder is deleted, so later processes use the
                // default registry again.
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", null);
                Directory.Delete(registry, true);
            }
        }

        /// <summary>
        /// Calls Action's non-public Trigger, as a click in the actions pane would, and requires
        /// that no dialog came up.
        /// </summary>
        static void Trigger(ActionsPaneItem pAction)
        {
            Assert.Empty(ConsolePages.Answering(() => typeof(Action).GetMethod("Trigger", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(pAction, null)));
        }

        [Fact]
        public void TreeAndActions()
        {
            // The service must be installed for the start and stop actions to work.
            using (Process install = Programs.Start("ESTService.exe", "/install /silent"))
                install.WaitForExit();
            ESTMMC3SnapIn snapIn = new ESTMMC3SnapIn();
            try
            {
                ScopeNode root = snapIn.RootNode;
                // Seven top nodes in this order; Spam filter has three children and Mail archive
                // has one.
                Assert.Equal(new[] { "Spam filter", "Antivirus", "Mail archive", "Rules", "Common options", "Event log", "About" }, root.Children.Select(n => n.DisplayName));
                Assert.Equal(3, root.Children[0].Children.Count);
                Assert.Equal(1, root.Children[2].Children.Count);

                // Start, stop, save and discard, on any node (here the root); check for update on the root.
                ActionsPaneItem[] actions = root.ActionsPaneItems.ToArray();
                // actions[0] starts the service and actions[1] stops it, each checked through the
                // service status.
                Trigger(actions[0]);
                Assert.Equal(ServiceControllerStatus.Running, Service.GetServiceStatus(ESTClientCannel.cServiceName));
                Trigger(actions[1]);
                Assert.Equal(ServiceControllerStatus.Stopped, Service.GetServiceStatus(ESTClientCannel.cServiceName));

                // Save (actions[4]) must write the unique recipient to the settings file; discard
                // (actions[5]) must bring back the saved value after the in-memory value changed.
                string recipient = "console-" + Guid.NewGuid().ToString("N") + "@corp.local";
                Settings.Default.CYSARENTestMailRecipient = recipient;
                Trigger(actions[4]);
                Assert.Contains(recipient, File.ReadAllText(Settings.SettingsFile));
                Settings.Default.CYSARENTestMailRecipient = "other@corp.local";
                Trigger(actions[5]);
                Assert.Equal(recipient, Settings.Default.CYSARENTestMailRecipient);

                // The update URL points to a local file whose first line is the offered version;
                // the last root action reads it and must show one dialog naming 9.8.7.6.
                string versionFile = Path.Combine(Path.GetTempPath(), "est-version.txt");
                File.WriteAllText(versionFile, "9.8.7.6\n");
                ESTCommonUtils.SetRegistrySetting(ESTUtils.cUpdateUrlRegKey, new Uri(versionFile).AbsoluteUri);
                Action update = (Action)actions.Last();
                Assert.Contains("9.8.7.6", ConsolePages.Answering(() => ConsolePages.Call(root, "OnAction", update, new AsyncStatus())).Single());
            }
            finally
            {
                // Shutdown and EndNodes run even after a failed check, and then the service is
                // uninstalled.
                ConsolePages.Call(snapIn, "OnShutdown", new AsyncStatus());
                ConsolePages.EndNodes();
                using (Process uninstall = Programs.Start("ESTService.exe", "/uninstall /silent"))
                    uninstall.WaitForExit();
            }

            // The channel test to the helper, which the shutdown ended, shows its failure (on its thread of its own).
            Assert.Single(ConsolePages.Answering(() => typeof(ESTMMC3SnapIn).GetMethod("TestService", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null)));
        }
    }
}
