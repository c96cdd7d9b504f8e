using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExchangeServerToolbox.RulesEngine;
using Cysaren.SpamUtils;
using Cysaren.Tests.Engine;
using Xunit;

namespace Cysaren.Tests.SpamPages
{
    /// <summary>
    /// The service (ESTService.exe /noservice) started with what the spam and antivirus pages set:
    /// the first spam rule's actions changed in the page's RuleDialogActionsList to "Abort delivery",
    /// the virus switch off, recipients of outgoing mail auto-whitelisted.
    /// </summary>
    public sealed class ServiceWithPageSettings : IDisposable
    {
        private readonly Process m_Service;
        public readonly string[] KeptAutoWhitelist;

        public ServiceWithPageSettings()
        {
            KeptAutoWhitelist = new[] { SpamAssassinConstants.CYSARENAutoWLFile, SpamAssassinConstants.CYSARENAutoWLPartialFile }
                .Select(f => File.Exists(SpamAssassinSettingsProvider.GetSettingsFile(f)) ? File.ReadAllText(SpamAssassinSettingsProvider.GetSettingsFile(f)) : null).ToArray();
            Settings settings = Settings.Default;
            settings.IncomingRules.Clear();
            settings.IncomingRules.CreateDefaultAntivirusRule(settings);
            settings.IncomingRules.CreateDefaultSpamRules(settings);
            using (Form page = new Form())
            using (RuleDialogActionsList actions = new RuleDialogActionsList())
            {
                page.Controls.Add(actions);
                page.CreateControl();
                actions.EndInit();
                actions.Rule = settings.IncomingRules.FirstSpamCondition.Rule;
                actions.Items.Cast<ListViewItem>().First(i => i.Text == "Refuse").Checked = false;
                actions.Items.Cast<ListViewItem>().First(i => i.Text == "Abort delivery").Checked = true;
            }
            settings.IncomingRules.SetRulesEnabled<HasVirusCondition>(false);
            settings.CYSARENAddRCPTOfOutMailToWL = true;
            settings.Save(false);
            // another program's service may hold the port for a while: wait until it is free
            for (DateTime end = DateTime.Now.AddMinutes(3); DateTime.Now < end && PortInUse(settings.CYSARENServicePort); )
                System.Threading.Thread.Sleep(1000);
            m_Service = Programs.Start("ESTService.exe", "/noservice");
            ServiceTests.ProcessPlainMail();
        }

        static bool PortInUse(int pPort)
        {
            try
            {
                using (new System.Net.Sockets.TcpClient("127.0.0.1", pPort))
                    return true;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            ServiceTests.CloseDialog(m_Service);
            m_Service.Dispose();
            Settings.Default.IncomingRules.Clear();
            Settings.Default.Save(false);
        }
    }

    public class PageSettingsServiceTests : IClassFixture<ServiceWithPageSettings>
    {
        private readonly ServiceWithPageSettings m_Service;

        public PageSettingsServiceTests(ServiceWithPageSettings pService)
        {
            m_Service = pService;
        }

        /// <summary>
        /// Processes a mail from pFrom; with pRemoteIP one of this network, it comes from inside.
        /// </summary>
        static MessageFromFile Process(string pBody, string pFrom = "erin@example.org", string pRemoteIP = "203.0.113.5")
        {
            string id;
            MessageFromFile mail = new MessageFromFile(EngineMails.Write(pBody, out id, "To: frank@example.com\r\n", "Received: from client ([" + pRemoteIP + "]) by mail.corp.local\r\n", pFrom));
            ESTClientCannel.ProcessMessage(mail, ProcessMode.ClientLog);
            return mail;
        }

        /// <summary>
        /// The spam rule's actions as the page set them.
        /// </summary>
        [Fact]
        public void SpamIsDroppedAsTheSpamRulesActionsSay()
        {
            using (MessageFromFile mail = Process(EngineMails.Gtube))
                // The service writes the drop as its own Exchange version says (other tests install and remove the stand-ins).
                Assert.Contains((ExchangeMessageStatus)mail.MessageStatus, new[] { ExchangeMessageStatus.AbortDelivery, ExchangeMessageStatus.SMTP_ACCEPT_DROP });
        }

        /// <summary>
        /// With the virus switch off an infected mail passes.
        /// </summary>
        [Fact]
        public void InfectedMailPassesWithTheVirusSwitchOff()
        {
            string id;
            using (MessageFromFile mail = new MessageFromFile(EngineMails.Write(EngineMails.Infected, out id)))
                ESTClientCannel.ProcessMessage(mail, ProcessMode.ClientLog);
            ESTMailMessage entry = EngineMails.LogEntryOf(id);
            Assert.False(entry.HasVirus);
            Assert.DoesNotContain("Eicar", entry.LogMessage);
        }

        /// <summary>
        /// The recipient of an outgoing mail is listed in the auto-whitelist; moved to the
        /// unwhitelist, it stays out of it.
        /// </summary>
        [Fact]
        public void OutgoingRecipientIsAutoWhitelistedUntilUnwhitelisted()
        {
            string[] files = { SpamAssassinConstants.CYSARENAutoWLFile, SpamAssassinConstants.CYSARENAutoWLPartialFile };
            try
            {
                using (MessageFromFile mail = Process("Hello Frank, the offer you asked for.", "anna@corp.local", "127.0.0.1"))
                    Assert.Equal(ExchangeMessageStatus.Success, (ExchangeMessageStatus)mail.MessageStatus);
                Assert.Contains("frank@example.com", SpamAssassinSettingsProvider.ReloadAutoWhitelistMerged());

                SpamAssassinSettingsProvider.UnWhiteList.Add("frank@example.com");
                Settings.Default.Save();
                Assert.DoesNotContain("frank@example.com", SpamAssassinSettingsProvider.ReloadAutoWhitelistMerged());
                Assert.Contains("unwhitelist_from frank@example.com", File.ReadAllLines(SpamAssassinSettingsProvider.GetSettingsFile(SpamAssassinConstants.CYSARENUnWhiteList)));
            }
            finally
            {
                SpamAssassinSettingsProvider.UnWhiteList.Remove("frank@example.com");
                Settings.Default.Save();
                for (int i = 0; i < files.Length; i++)
                {
                    string file = SpamAssassinSettingsProvider.GetSettingsFile(files[i]);
                    if (m_Service.KeptAutoWhitelist[i] == null)
                        File.Delete(file);
                    else
                        File.WriteAllText(file, m_Service.KeptAutoWhitelist[i]);
                }
            }
        }
    }
}
