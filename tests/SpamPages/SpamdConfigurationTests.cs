using System;
using System.IO;
using Cysaren.ExchangeServerToolbox;
using Cysaren.SpamUtils;
using Xunit;

namespace Cysaren.Tests.SpamPages
{
    /// <summary>
    /// What the black/white list and word whitelist pages set reaches spamd (restarted by the
    /// settings' provider) and changes its scores; Bayes learns a .msg file as the spam page reads it.
    /// </summary>
    public class SpamdConfigurationTests
    {
        static double Score(string pFrom, string pBody)
        {
            string mail = "From: " + pFrom + "\r\nTo: frank@example.com\r\nSubject: hello\r\nMessage-ID: <" + Guid.NewGuid() + "@example.org>\r\n\r\n" + pBody + "\r\n";
            return Programs.Retry(() => new SpamDTest("127.0.0.1", SpamD.ListeningPort, null).Scan(mail).Score);
        }

        static void WithLocalCf(Action pAction)
        {
            string config = SpamAssassinSettingsProvider.GetSettingsFile(SpamAssassinConstants.LocalCFFilename);
            string kept = File.Exists(config) ? File.ReadAllText(config) : null;
            try
            {
                pAction();
            }
            finally
            {
                Settings.Default.Reload();
                if (kept == null)
                    File.Delete(config);
                else
                    File.WriteAllText(config, kept);
                SpamD.StoppService();
                SpamD.StartService();
            }
        }

        /// <summary>
        /// J25: a blacklisted sender's mail is spam, a whitelisted sender's GTUBE mail is not.
        /// </summary>
        [Fact]
        public void BlackAndWhiteListChangeTheSendersScore()
        {
            WithLocalCf(() =>
            {
                Settings.Default.blacklist_from = "mallory@example.net";
                Settings.Default.whitelist_from = "*@partner.example";
                Settings.Default.Save();
                Assert.True(Score("mallory@example.net", "Hello Frank, see you tomorrow.") >= 100);
                Assert.True(Score("anna@partner.example", Engine.EngineMails.Gtube) < 1000 - 50);
            });
        }

        /// <summary>
        /// J27: a mail with a word of the word whitelist scores its weight lower.
        /// </summary>
        [Fact]
        public void WordWhitelistLowersTheScoreByItsWeight()
        {
            WithLocalCf(() =>
            {
                double before = Score("erin@example.org", "Let us talk about project bluebird tomorrow.");
                Settings.Default.rawbody__CYSAREN__SP2E_BodyWordWLRule = "project bluebird\nquarterly report";
                Settings.Default.score__CYSAREN__SP2E_BodyWordWLRule = -3;
                Settings.Default.Save();
                Assert.Equal(before - 3, Score("erin@example.org", "Let us talk about project bluebird tomorrow."), 1);
            });
        }

        /// <summary>
        /// J24: a .msg file, read as the spam page reads it on Exchange 2007, is learned by Bayes.
        /// </summary>
        [Fact]
        public void BayesLearnsAMsgFile()
        {
            using (FileStream msg = File.OpenRead(TestData.PathOf("spam.msg")))
            {
                string mail = ESTCommonUtils.GetEncoding().GetString(ESTUtils.ConvertToRFC822(msg).ToArray());
                Assert.Contains("Cheap watches and pills", mail);
                Assert.True(SpamDTest.Learn(mail.Replace("Cheap", "Cheap " + Guid.NewGuid()), true).Value);
            }
        }
    }
}
