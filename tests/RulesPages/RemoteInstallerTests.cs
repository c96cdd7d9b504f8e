/*
 * Builds a temporary folder of client computers, each a subfolder with a registry.reg text and,
 * for one, an offline marker, and points ClientComputer.Root at it. The test then drives the
 * installer as a user would: it picks the console action by its menu text, triggers it through
 * reflection, waits for the form's list to fill and presses Install. The assertions pin each
 * client's status, which clients start checked, and what an install writes into a client's folder.
 * The finally block closes the console nodes and deletes the setup file and the client folder even
 * when an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClientComputers;
using Cysaren.ExchangeServerToolbox.MMC3;
using Cysaren.ExchangeServerToolbox.MMC3.MMCNodes;
using Xunit;
using Action = Microsoft.ManagementConsole.Action;

namespace Cysaren.Tests.RulesPages
{
    /// <summary>
    /// The remote installer form, opened from its action, over stand-in client computers.
    /// </summary>
    public class RemoteInstallerTests
    {
        /// <summary>
        /// Creates the client folder under pRoot and writes pRegistry as its registry.reg.
        /// </summary>
        static void Client(string pRoot, string pName, string pRegistry)
        {
            Directory.CreateDirectory(Path.Combine(pRoot, pName));
            File.WriteAllText(Path.Combine(pRoot, pName, "registry.reg"), pRegistry);
        }

        [Fact]
        public void TheActionOpensTheInstallerThatInstallsOnReachableClientsWithOutlook()
        {
            string root = Path.Combine(Path.GetTempPath(), "est-clients-" + Guid.NewGuid().ToString("N"));
            // Every workstation carries the WinNT product type; SRV1 gets ServerNT instead and
            // never shows up, since the list holds only three rows.
            string workstation = "[HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Control\\ProductOptions]\r\n\"ProductType\"=\"WinNT\"\r\n";
            Client(root, "PC1", workstation + "[HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Office\\14.0\\Outlook]\r\n\"Bitness\"=\"x86\"\r\n");
            Client(root, "PC2", workstation + "[HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Office\\14.0\\Outlook]\r\n\"Bitness\"=\"x64\"\r\n");
            Client(root, "PC3", workstation);
            // The empty offline file makes PC3 unreachable, which the list reports as a network
            // path that was not found.
            File.WriteAllText(Path.Combine(root, "PC3", "offline"), string.Empty);
            Client(root, "SRV1", "[HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Control\\ProductOptions]\r\n\"ProductType\"=\"ServerNT\"\r\n");
            // The form runs the setup ..\EstOlAddinSetup.exe of the working directory.
            string setup = Path.GetFullPath(Path.Combine("..", "EstOlAddinSetup.exe"));
            File.WriteAllText(setup, "setup");
            ClientComputer.Root = root;
            try
            {
                BaseScopeNode node = new BaseScopeNode(true);
                // Action keeps its menu item and its trigger private, so reflection reads the Item
                // field to pick the action by its text and then calls Trigger as a click would.
                Action action = node.ActionsPaneItems.OfType<Action>().Single(a => ((ToolStripItem)typeof(Action).GetField("Item", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(a)).Text == "Install Outlook add-in");
                typeof(Action).GetMethod("Trigger", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(action, null);
                using (RemoteInstallerForm form = Application.OpenForms.OfType<RemoteInstallerForm>().Single())
                {
                    ListView list = form.remoteInstallerControl.Controls.OfType<ListView>().Single();
                    // Messages are pumped for up to 30 seconds until the first row appears,
                    // because the rows can arrive after the form has opened.
                    DateTime end = DateTime.Now.AddSeconds(30);
                    while (list.Items.Count == 0 && DateTime.Now < end)
                        Application.DoEvents();
                    Assert.Equal(new[] { "PC1: Not installed", "PC2: Missing Microsoft Outlook 2010 (32 Bit) or Microsoft Outlook 2007", "PC3: The network path was not found. (\\\\PC3)" },
                        list.Items.Cast<ListViewItem>().Select(i => i.Text + ": " + i.SubItems[1].Text));
                    // Only PC1 starts checked: it is reachable and has x86 Outlook, while PC2's
                    // x64 Outlook and PC3's missing path leave them unchecked.
                    Assert.Equal(new[] { "PC1" }, list.CheckedItems.Cast<ListViewItem>().Select(i => i.Text));

                    // PC3 is checked by hand to show that Install keeps its error rather than
                    // installing there.
                    list.Items[2].Checked = true;
                    form.Controls.OfType<Button>().Single(b => b.Text == "Install").PerformClick();
                    Assert.Equal("Installed", list.Items[0].SubItems[1].Text);
                    Assert.Equal("The network path was not found. (\\\\PC3)", list.Items[2].SubItems[1].Text);
                    // A successful install adds an uninstall key to the client's registry.reg and
                    // copies the setup file, content unchanged, into the client's Windows\Temp.
                    Assert.Contains(@"[HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\EstOlAddinSetup]", File.ReadAllText(Path.Combine(root, "PC1", "registry.reg")));
                    Assert.Equal("setup", File.ReadAllText(Path.Combine(root, "PC1", "Windows", "Temp", "EstOlAddinSetup.exe")));
                    Assert.False(File.Exists(Path.Combine(root, "PC2", "Windows", "Temp", "EstOlAddinSetup.exe")));
                }
            }
            finally
            {
                Cysaren.Tests.Console.ConsolePages.EndNodes();
                File.Delete(setup);
                Directory.Delete(root, true);
            }
        }
    }
}
