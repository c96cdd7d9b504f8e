using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExchangeServerToolbox.RulesEngine;
using Xunit;

namespace Cysaren.Tests.Engine
{
    /// <summary>
    /// The rules engine: default rules, enabled states, storage, conditions and the direction rule,
    /// and what processing writes back into the message (processed in this process).
    /// </summary>
    [Collection("Engine")]
    public class RulesTests
    {
        /// <summary>
        /// Processes a mail in this process with pRules as the incoming rules.
        /// </summary>
        static ESTMailMessage Process(MessageFromFile pMail, ProcessMode pMode, params Rule[] pRules)
        {
            RulesCollection saved = Settings.Default.IncomingRules;
            Settings.Default.IncomingRules = new RulesCollection();
            try
            {
                foreach (Rule rule in pRules)
                    Settings.Default.IncomingRules.Add(rule);
                ESTMailMessage mail = new ESTMailMessage(pMail, pMode);
                mail.Process();
                return mail;
            }
            finally
            {
                Settings.Default.IncomingRules = saved;
            }
        }

        static Rule NewRule(RuleAction pAction, params Condition[] pConditions)
        {
            Rule rule = new Rule { Name = "test" };
            rule.Conditions.AddRange(pConditions);
            rule.Actions.Add(pAction);
            return rule;
        }

        [Fact]
        public void DefaultRulesAndTheirEnabledStates()
        {
            RulesCollection rules = new RulesCollection();
            Assert.True(rules.GetAllEnabledState<IsSpamCondition>() == EnabledState.Disabled);
            rules.CreateDefaultAntivirusRule(Settings.Default);
            rules.CreateDefaultSpamRules(Settings.Default);
            Assert.IsType<RefuseAction>(rules.FirstSpamCondition.Rule.Actions.Single());
            Assert.IsType<AbortDeliveryAction>(rules.FirstAntivirusCondition.Rule.Actions.Single());
            Assert.Same(rules, rules.FirstSpamCondition.Rule.RulesCollection);

            int changes = 0;
            rules.ListChanged += (sender, e) => changes++;
            rules.SetRulesEnabled<IsSpamCondition>(false);
            CheckState spam = rules.GetAllEnabledState<IsSpamCondition>();
            Assert.Equal(CheckState.Unchecked, spam);
            Assert.Equal(CheckState.Checked, rules.GetAllEnabledState<HasVirusCondition>());
            Assert.Equal(1, rules.CountActive);
            Assert.Equal(1, changes);
            rules.CreateDefaultSpamRules(Settings.Default);
            Assert.Equal(CheckState.Indeterminate, rules.GetAllEnabledState<IsSpamCondition>());
        }

        [Fact]
        public void SavedRulesAreReadBack()
        {
            RulesCollection rules = new RulesCollection { SavePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "/IncomingRules.config") };
            rules.CreateDefaultSpamRules(Settings.Default);
            rules.Add(NewRule(new AddHeaderAction { Name = "X-Test", Value = "1" }));
            rules[1].Enabled = false;
            rules.Save();

            RulesCollection read = RulesCollection.Load(rules.SavePath);
            Assert.Equal(2, read.Count);
            Assert.Equal(1, read.CountActive);
            Assert.Equal(ExchangeMessageStatus.SMTPReject_554_5_7_1_ACCESS_DENIED, ((RefuseAction)read.FirstSpamCondition.Rule.Actions[0]).Status);
            Assert.Equal("X-Test", ((AddHeaderAction)read[1].Actions[0]).Name);
            Assert.Empty(RulesCollection.Load(rules.SavePath + ".none"));
        }

        [Fact]
        public void RulesApplyWhenEnabledAndAllConditionsHold()
        {
            string id;
            Rule always = NewRule(new AddHeaderAction { Name = "X-Always", Value = "yes" });
            Rule disabled = NewRule(new AddHeaderAction { Name = "X-Disabled", Value = "yes" });
            disabled.Enabled = false;
            Rule spamAndVirus = NewRule(new RefuseAction(), new IsSpamCondition(), new HasVirusCondition());
            Rule spam = NewRule(new RefuseAction { Status = ExchangeMessageStatus.SMTPReject_554_5_0_0_Sender_OU_Banned, Response = "go away" }, new IsSpamCondition());
            using (MessageFromFile mail = new MessageFromFile(EngineMails.Write(EngineMails.Gtube, out id)))
            {
                ESTMailMessage processed = Process(mail, ProcessMode.Classify, always, disabled, spamAndVirus, spam);
                Assert.True(processed.IsSpam && processed.Refused);
                Assert.False(processed.HasVirus);
                string content = System.Text.Encoding.ASCII.GetString(mail.ContentByteArray);
                Assert.StartsWith("X-Always: yes\r\nFrom: erin@example.org", content);
                Assert.DoesNotContain("X-Disabled", content);
                Assert.Equal(ExchangeMessageStatus.SMTPReject_554_5_0_0_Sender_OU_Banned, (ExchangeMessageStatus)mail.MessageStatus);
                Assert.Equal("go away", mail.CustomSMTPResponse);
                Assert.Contains("GTUBE", mail.SpamReport);
            }
        }

        [Fact]
        public void UnclassifiedMailIsNotScannedAndPasses()
        {
            string id;
            using (MessageFromFile mail = new MessageFromFile(EngineMails.Write(EngineMails.Gtube, out id)))
            {
                ESTMailMessage processed = Process(mail, ProcessMode.EncryptSign, NewRule(new AbortDeliveryAction(), new IsSpamCondition()));
                Assert.False(processed.IsSpamScanned);
                Assert.Equal(ExchangeMessageStatus.Success, (ExchangeMessageStatus)mail.MessageStatus);
            }
        }

        [Theory]
        [InlineData("203.0.113.9", "To: frank@example.org\r\n", "", MailDirection.Incoming)]
        [InlineData("10.0.0.5", "To: frank@example.org\r\n", "", MailDirection.Internal)]
        [InlineData("192.168.1.20", "To: frank@example.org\r\nCc: gina@other.net\r\n", "", MailDirection.Outgoing)]
        [InlineData("10.0.0.5", "To: frank@example.org\r\n", "10.0.0.5", MailDirection.Incoming)]
        public void DirectionRule(string pRemoteIp, string pTo, string pIpsFromInsideAsExternal, MailDirection pDirection)
        {
            string id, external = Settings.Default.JAMIPsFromInsideAsExternal;
            Settings.Default.JAMIPsFromInsideAsExternal = "192.168.1.1; " + pIpsFromInsideAsExternal;
            try
            {
                string received = "Received: from mx.example.org ([" + pRemoteIp + "]) by mail.example.org; Mon, 14 Dec 2026 10:00:00 +0000\r\n";
                using (MessageFromFile mail = new MessageFromFile(EngineMails.Write("Hi.", out id, pTo, received)))
                    Assert.Equal(pDirection, Process(mail, ProcessMode.None).MailDirection);
            }
            finally
            {
                Settings.Default.JAMIPsFromInsideAsExternal = external;
            }
        }
    }
}
