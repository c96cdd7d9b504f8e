/*
 * Checks how SpamAssassinSettingsProvider turns settings into SpamAssassin directives in the files
 * spamd reads, and how it reads them back. It also checks how the provider merges the
 * auto-whitelist. Each test snapshots its files with Keep first and puts them back with Restore in
 * a finally block, even when an assert fails.
 */
using System;
using System.IO;
using System.Linq;
using Cysaren.ExchangeServerToolbox;
using Cysaren.SpamUtils;
using Xunit;

namespace Cysaren.Tests.SpamUtils
{
    /// <summary>
    /// The product's settings that SpamAssassinSettingsProvider keeps in the configuration spamd
    /// reads (SpamD.SiteRulesFolder); each test puts the files back as they were.
    /// </summary>
    public class SpamAssassinSettingsProviderTests
    {
        /// <summary>
        /// Reads each named settings file's content in order, using null for a file that does not
        /// exist.
        /// </summary>
        static string[] Keep(params string[] pFiles)
        {
            string[] contents = new string[pFiles.Length];
            for (int i = 0; i < pFiles.Length; i++)
            {
                string file = SpamAssassinSettingsProvider.GetSettingsFile(pFiles[i]);
                contents[i] = File.Exists(file) ? File.ReadAllText(file) : null;
            }
            return contents;
        }

        /// <summary>
        /// Writes each content back to its file, pairing by index with the array from Keep. A null
        /// content deletes the file, so a file absent before the test is absent again after it.
        /// </summary>
        static void Restore(string[] pFiles, string[] pContents)
        {
            for (int i = 0; i < pFiles.Length; i++)
            {
                string file = SpamAssassinSettingsProvider.GetSettingsFile(pFiles[i]);
                if (pContents[i] == null)
                    File.Delete(file);
                else
                    File.WriteAllText(file, pContents[i]);
            }
        }

        [Fact]
        public void SettingsAreWrittenAsDirectivesAndReadBack()
        {
            string[] files = { SpamAssassinConstants.LocalCFFilename, SpamAssassinConstants.CYSARENUnWhiteList };
            string[] kept = Keep(files);
            try
            {
                Directory.CreateDirectory(SpamD.SiteRulesFolder);
                string config = SpamAssassinSettingsProvider.GetSettingsFile(SpamAssassinConstants.LocalCFFilename);
                // This local.cf carries lines the product does not own, to show that saving keeps
                // them.
                File.WriteAllText(config, "required_score 6\nscore CYSAREN__OTHER -3\nuse_bayes 1\n");
                Settings settings = Settings.Default;
                settings.Reload();
                Assert.True(settings.use_bayes);
                // local.cf sets no score for this rule, so the setting keeps its default of -1.
                Assert.Equal(-1, settings.score__CYSAREN__SP2E_BodyWordWLRule);

                settings.use_bayes = false;
                // Whitelist entries can be split by line breaks or by runs of spaces, and each
                // becomes its own directive.
                settings.whitelist_from = "anna@example.com\n*@partner.example  bob@example.org\n";
                // The words are joined with |, and regex characters and / are escaped. The rule is
                // case-insensitive, so "C++ (x)/y" becomes C\+\+ \(x\)\/y.
                settings.rawbody__CYSAREN__SP2E_BodyWordWLRule = "hello world\nC++ (x)/y\n";
                settings.score__CYSAREN__SP2E_BodyWordWLRule = -2.5;
                settings.Save();

                string[] lines = File.ReadAllLines(config);
                // Foreign lines stay first, in their own order.
                Assert.Equal(new[] { "required_score 6", "score CYSAREN__OTHER -3" }, lines.Take(2));
                // The written lines are sorted ordinally before comparing, so only their set is
                // asserted. The two other word rules get their default score of -1.
                Assert.Equal(new[] {
                    @"rawbody CYSAREN__SP2E_BodyWordWLRule /hello world|C\+\+ \(x\)\/y/i",
                    "score CYSAREN__SP2E_BodyWordWLRule -2.5", "score CYSAREN__SP2E_CompleteWordWLRule -1", "score CYSAREN__SP2E_HeaderWordWLRule -1", "use_bayes 0",
                    "whitelist_from *@partner.example", "whitelist_from anna@example.com", "whitelist_from bob@example.org" },
                    lines.Skip(2).OrderBy(l => l, StringComparer.Ordinal));
                Assert.Equal("/opt/IxbeBex/SpamAssassin/etc/spamassassin/local.cf", Path.GetFullPath(settings.SpamAssassinSettingsProvider.UsedConfig).Replace('\\', '/'));

                settings.Reload();
                Assert.False(settings.use_bayes);
                // The whitelist is read back in the order it was entered, one address per line.
                Assert.Equal(new[] { "anna@example.com", "*@partner.example", "bob@example.org" }, settings.whitelist_from.Split('\n'));
                Assert.Equal(new[] { "hello world", "C++ (x)/y" }, settings.rawbody__CYSAREN__SP2E_BodyWordWLRule.Split('\n'));
                Assert.Equal(-2.5, settings.score__CYSAREN__SP2E_BodyWordWLRule);

                // An empty word list leaves no rule that would match every mail.
                settings.rawbody__CYSAREN__SP2E_BodyWordWLRule = "";
                settings.Save();
                Assert.DoesNotContain(File.ReadAllLines(config), l => l.StartsWith("rawbody"));
            }
            finally
            {
                Restore(files, kept);
                Settings.Default.Reload();
            }
        }

        [Fact]
        public void AutoWhitelistMergesTheServicesAdditionsWithoutTheUnwhitelisted()
        {
            string[] files = { SpamAssassinConstants.CYSARENAutoWLFile, SpamAssassinConstants.CYSARENAutoWLPartialFile };
            string[] kept = Keep(files);
            try
            {
                // UpgradeSpamAssassinConfig runs before the auto-whitelist files are written, and
                // those writes come after it.
                SpamAssassinSettingsProvider.UpgradeSpamAssassinConfig();
                // One whitelist_from directive may list several addresses.
                File.WriteAllText(SpamAssassinSettingsProvider.GetSettingsFile(SpamAssassinConstants.CYSARENAutoWLFile), "whitelist_from carl@example.com dora@example.com\n");
                // The partial file holds one address per line. Here it repeats carl with a
                // different case and adds an address that is on the unwhitelist.
                File.WriteAllText(SpamAssassinSettingsProvider.GetSettingsFile(SpamAssassinConstants.CYSARENAutoWLPartialFile), "anna@example.com\nCarl@example.com\nunwanted@example.com\n");
                SpamAssassinSettingsProvider.UnWhiteList.Add("unwanted@example.com");

                // The merge lowercases and removes duplicates, so "Carl" and "carl" count once. It
                // leaves out unwhitelisted addresses and returns the rest sorted.
                Assert.Equal(new[] { "anna@example.com", "carl@example.com", "dora@example.com" }, SpamAssassinSettingsProvider.ReloadAutoWhitelistMerged());
                // The merged list is written back as one directive per address, and the partial
                // file is deleted.
                Assert.Equal(new[] { "whitelist_from anna@example.com", "whitelist_from carl@example.com", "whitelist_from dora@example.com" },
                    File.ReadAllLines(SpamAssassinSettingsProvider.GetSettingsFile(SpamAssassinConstants.CYSARENAutoWLFile)));
                Assert.False(File.Exists(SpamAssassinSettingsProvider.GetSettingsFile(SpamAssassinConstants.CYSARENAutoWLPartialFile)));
            }
            finally
            {
                // The unwhitelist is shared, so the address is removed before the files are
                // restored.
                SpamAssassinSettingsProvider.UnWhiteList.Remove("unwanted@example.com");
                Restore(files, kept);
            }
        }
    }
}
