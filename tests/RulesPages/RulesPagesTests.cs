/*
 * Tests the rule dialog's checks and the incoming-rules editor against the saved settings and the
 * mail engine. The dialogs are modal, so WhenDialogShows and the second dialog test poll on a
 * WinForms timer, fill the form once it is visible and press OK; controls are reached by name.
 * Each editor step runs on a freshly shown RulesIn page, the settings are saved and reloaded
 * afterwards, and a plain mail is then processed to see which header the stored rules add. The
 * class belongs to the Engine collection, so it does not run in parallel with other tests of that
 * collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox;
using Cysaren.ExchangeServerToolbox.Controls;
using Cysaren.ExchangeServerToolbox.RulesEngine;
using Cysaren.Tests.Engine;
using Xunit;

namespace Cysaren.Tests.RulesPages
{
    /// <summary>
    /// The rule dialog's checks, and the rule editors whose rules persist and change how a mail is processed.
    /// </summary>
    [Collection("Engine")]
    public class RulesPagesTests
    {
        /// <summary>
        /// Runs pFill on the rule dialog once it shows, then presses its OK button.
        /// </summary>
        static void WhenDialogShows(Action<RuleDialogForm> pFill)
        {
            // This WinForms timer ticks on the UI thread while ShowDialog's message loop runs, so
            // pFill can touch the dialog's controls directly.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                RuleDialogForm form = Application.OpenForms.OfType<RuleDialogForm>().FirstOrDefault();
                // Ticks before the dialog exists or is visible do nothing, so polling goes on
                // every 100 ms until it shows.
                if (form == null || !form.Visible)
                    return;
                // The timer is disposed before filling, so pFill and the OK click run only once.
                timer.Dispose();
                pFill(form);
                ((Button)form.Controls["buttonOK"]).PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// Checks the item of type T in the named actions list, whose items carry their action type
        /// in Tag, and returns the first action of that type in the list's rule, or null when there
        /// is none.
        /// </summary>
        static RuleAction Check<T>(RuleDialogForm pForm, string pList)
        {
            var list = (RuleDialogActionsList)pForm.Controls[pList];
            // Single throws unless exactly one item has this type.
            list.Items.Cast<ListViewItem>().Single(i => (Type)i.Tag == typeof(T)).Checked = true;
            return list.Rule.Actions.OfType<T>().Cast<RuleAction>().FirstOrDefault();
        }

        [Fact]
        public void TheDialogKeepsOnlyACompleteRule()
        {
            Rule rule = new Rule();
            using (RuleDialogForm form = new RuleDialogForm(rule, false))
            {
                // CheckRule returns a message for the first missing piece, in the order name, then
                // any action, then the action's values, and null once the rule is complete.
                Assert.Equal("Please give the rule a name.", form.CheckRule());
                form.Controls["textBoxName"].Text = "Tag";
                Assert.Equal("Please choose at least one action.", form.CheckRule());
                AddHeaderAction header = (AddHeaderAction)Check<AddHeaderAction>(form, "actionsList");
                Assert.Equal("Please specify the value Name of \"Add header\".", form.CheckRule());
                header.Name = "X-Tag";
                header.Value = "1";
                Assert.Null(form.CheckRule());
            }
            // Nothing entered in a dialog closed without OK reaches the rule passed in.
            Assert.Null(rule.Name);
            Assert.Empty(rule.Actions);

            // OK on a rule without a name shows why and leaves the dialog open with what was entered.
            using (RuleDialogForm form = new RuleDialogForm(rule, false))
            using (Timer timer = new Timer { Interval = 100 })
            {
                bool warned = false;
                timer.Tick += delegate
                {
                    if (!form.Visible)
                        return;
                    timer.Stop();
                    // First tick: an action is checked but no name given, and OK then shows a
                    // message box modally from inside PerformClick, so a separate thread has to
                    // close it through Invoke.
                    if (!warned)
                    {
                        Check<AddHeaderAction>(form, "actionsList");
                        new System.Threading.Thread(() => Programs.Retry(() =>
                        {
                            // First throws while no MessageBoxForm is open, and the call runs
                            // inside Programs.Retry until the box appears.
                            Form box = Application.OpenForms.Cast<Form>().First(f => f.GetType().Name == "MessageBoxForm");
                            return box.Invoke((Func<bool>)(() => { box.Close(); return true; }));
                        })).Start();
                        ((Button)form.Controls["buttonOK"]).PerformClick();
                        warned = true;
                        // Restarting the timer gives a second tick that completes the rule in the
                        // still open dialog; the action checked on the first tick is still there,
                        // so Single finds it.
                        timer.Start();
                        return;
                    }
                    form.Controls["textBoxName"].Text = "Tag";
                    AddHeaderAction header = (AddHeaderAction)((RuleDialogActionsList)form.Controls["actionsList"]).Rule.Actions.Single();
                    header.Name = "X-Tag";
                    header.Value = "1";
                    ((Button)form.Controls["buttonOK"]).PerformClick();
                };
                timer.Start();
                Assert.Equal(DialogResult.OK, form.ShowDialog());
            }
            // Only the OK that passes the checks stores the name and the action in rule.
            Assert.Equal("Tag", rule.Name);
            Assert.Equal("X-Tag", ((AddHeaderAction)rule.Actions.Single()).Name);
        }

        /// <summary>
        /// Shows the incoming rules' page on a form and runs pAction with its rule list.
        /// </summary>
        static void OnIncomingRulesPage(Action<RulesIn, ListView> pAction)
        {
            // The page is hosted on a shown form so its child controls exist and Find can reach
            // the nested list.
            using (RulesIn page = new RulesIn())
            using (Form host = new Form())
            {
                host.Controls.Add(page);
                host.Show();
                pAction(page, (ListView)page.Controls.Find("listViewRules", true).Single());
            }
            // After page and host are disposed the settings are saved and reloaded, so the next
            // step and TagOfAPlainMail see what was persisted.
            Assert.True(Settings.Default.SaveUndoEnable);
            Settings.Default.Save(false);
            Settings.Default.Reload();
        }

        static void Click(Control pPage, string pButton)
        {
            ((Button)pPage.Controls.Find(pButton, true).Single()).PerformClick();
        }

        /// <summary>
        /// The header fields that the incoming rules add to a plain mail.
        /// </summary>
        static string TagOfAPlainMail()
        {
            string id;
            // The mail is processed in Classify mode, and the content is read back afterwards to
            // see what the rules added.
            using (MessageFromFile mail = new MessageFromFile(EngineMails.Write("Hi.", out id)))
            {
                new ESTMailMessage(mail, ProcessMode.Classify).Process();
                string content = System.Text.Encoding.ASCII.GetString(mail.ContentByteArray);
                // Everything before the first From: line is what the rules added, for example
                // "X-Rules-Test: tagged\r\n"; an empty string means no rule added anything.
                return content.Substring(0, content.IndexOf("From: "));
            }
        }

        [Fact]
        public void EditorsAddEditEnableAndRemoveRulesThatPersistAndApply()
        {
            // Starts from an empty, saved rule list so the counts and headers below come only from
            // this test.
            Settings.Default.Reload();
            Settings.Default.IncomingRules.Clear();
            Settings.Default.Save(false);
            OnIncomingRulesPage((page, list) =>
            {
                WhenDialogShows(form =>
                {
                    form.Controls["textBoxName"].Text = "Tag every mail";
                    AddHeaderAction header = (AddHeaderAction)Check<AddHeaderAction>(form, "actionsList");
                    header.Name = "X-Rules-Test";
                    header.Value = "tagged";
                });
                // WhenDialogShows is armed before the click because buttonAdd opens the dialog
                // modally and returns only once it is closed.
                Click(page, "buttonAdd");
                Assert.Equal(1, list.Items.Count);
            });
            Assert.Equal("Tag every mail", Settings.Default.IncomingRules.Single().Name);
            using (RulesOpt rules = new RulesOpt())
                Assert.Equal(new[] { "1", "1", "0" }, new[] { "NumInValLabel", "NumInActValLabel", "NumInDisValLabel" }.Select(l => rules.Controls.Find(l, true).Single().Text));
            Assert.Equal("X-Rules-Test: tagged\r\n", TagOfAPlainMail());

            OnIncomingRulesPage((page, list) =>
            {
                list.Items[0].Selected = true;
                // The edit dialog shows the selected rule's existing action, so changing its Value
                // is enough.
                WhenDialogShows(form => ((AddHeaderAction)((RuleDialogActionsList)form.Controls["actionsList"]).Rule.Actions[0]).Value = "edited");
                Click(page, "buttonEdit");
            });
            Assert.Equal("X-Rules-Test: edited\r\n", TagOfAPlainMail());

            // Unchecking the item disables the rule without removing it, and a disabled rule adds
            // no header.
            OnIncomingRulesPage((page, list) => list.Items[0].Checked = false);
            Assert.False(Settings.Default.IncomingRules.Single().Enabled);
            Assert.Equal(string.Empty, TagOfAPlainMail());

            OnIncomingRulesPage((page, list) =>
            {
                list.Items[0].Selected = true;
                Click(page, "buttonRemove");
            });
            Assert.Empty(Settings.Default.IncomingRules);
        }
    }
}
