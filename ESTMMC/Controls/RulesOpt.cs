using System;
using Cysaren.Data;
using Cysaren.ExchangeServerToolbox.RulesEngine;
using Cysaren.ExchangeServerToolbox.MMC3;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using ScopeNode=Microsoft.ManagementConsole.ScopeNode;

namespace Cysaren.ExchangeServerToolbox.Controls
{
    /// <summary>
    /// Rules Options (User) Control.
    /// </summary>
    public sealed partial class RulesOpt : ESTUserControlBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="RulesOpt"/> class.
        /// </summary>
        public RulesOpt()
        {
            // Any exception during construction or the first refresh goes to HandleException, and
            // the event subscriptions that follow the failing step are then skipped.
            try
            {
                // This call is required by the Windows Form Designer.
                InitializeComponent();

                // Add any constructor code after InitializeComponent call
                if (!IsInDesignMode)
                    Changed();

                // The internal rules group is hidden where the snap-in leaves out the internal
                // rules node (Exchange 2007/2010). Its counts are still refreshed by the handlers
                // below, so the labels stay current if the group is shown again.
                if (ExchangeServer.Version == ExchangeServerVersion.Exchange2007_2010)
                    InternRulesSingleLineGroupBox.Visible = false;
                // Subscriptions are made after the first refresh, so the labels are filled once
                // even if no event fires. Dispose removes them; each handler writes to this
                // control's labels.
                Settings.Default.SettingsLoaded += Changed;
                Settings.Default.IncomingRules.ListChanged += Changed;
                Settings.Default.OutgoingRules.ListChanged += Changed;
                Settings.Default.InternalRules.ListChanged += Changed;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        #endregion

        #region Changed
        /// <summary>
        /// Settings the changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Configuration.SettingsLoadedEventArgs"/> instance containing the event data.</param>
        void Changed(object sender, System.Configuration.SettingsLoadedEventArgs e)
        {
            // Settings being reloaded can replace every count, so all three groups are refreshed.
            Changed();
        }
        /// <summary>
        /// Changeds the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs"/> instance containing the event data.</param>
        void Changed(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            // Any list change re-reads all three collections, not only the one that raised the
            // event.
            Changed();
        }
        /// <summary>
        /// Changeds this instance.
        /// </summary>
        void Changed()
        {
            NumInValLabel.Text = Settings.Default.IncomingRules.Count.ToString();
            NumInActValLabel.Text = Settings.Default.IncomingRules.CountActive.ToString();
            // Disabled is derived as Count minus CountActive rather than read, e.g. 7 rules with 5
            // active shows 2. Labels for each direction are written in the order total, active,
            // disabled.
            NumInDisValLabel.Text = (Settings.Default.IncomingRules.Count - Settings.Default.IncomingRules.CountActive).ToString();
            NumOutValLabel.Text = Settings.Default.OutgoingRules.Count.ToString();
            NumOutActValLabel.Text = Settings.Default.OutgoingRules.CountActive.ToString();
            NumOutDisValLabel.Text = (Settings.Default.OutgoingRules.Count - Settings.Default.OutgoingRules.CountActive).ToString();
            NumInternValLabel.Text = Settings.Default.InternalRules.Count.ToString();
            NumInternActValLabel.Text = Settings.Default.InternalRules.CountActive.ToString();
            NumInternDisValLabel.Text = (Settings.Default.InternalRules.Count - Settings.Default.InternalRules.CountActive).ToString();
        }
        #endregion

        #region buttonLinkControlGotoInRules_LinkClicked
        /// <summary>
        /// Handles the LinkClicked event of the buttonLinkControlGotoInRules control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        void buttonLinkControlGotoInRules_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ScopeNode scope = GetScopeByName(MMC3.Properties.Resources.Incoming);
            if (scope != null)
                ESTViewFormHost.SelectScopeNode(scope);
        }
        /// <summary>
        /// Gets the scope by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        ScopeNode GetScopeByName(string name)
        {
            // Only the direct children of the host's scope node are searched, and the match is an
            // exact, case-sensitive string comparison against the localized resource name.
            foreach (ScopeNode node in ESTViewFormHost.ScopeNode.Children)
            {
                // The first child whose display name matches is returned, so a duplicate name
                // always resolves to the earlier node.
                if (node.DisplayName.Equals(name))
                {
                    return node;
                }
            }
            // Returns null when no child carries that display name, and the callers then do
            // nothing.
            return null;
        }
        #endregion

        #region buttonLinkControlGotoOutRules_LinkClicked
        /// <summary>
        /// Handles the LinkClicked event of the buttonLinkControlGotoOutRules control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        void buttonLinkControlGotoOutRules_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ScopeNode scope = GetScopeByName(MMC3.Properties.Resources.Outgoing);
            if (scope != null)
                ESTViewFormHost.SelectScopeNode(scope);
        }
        #endregion

        #region buttonLinkControlGotoInternRules_LinkClicked
        /// <summary>
        /// Handles the LinkClicked event of the buttonLinkControlGotoInternRules control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        void buttonLinkControlGotoInternRules_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ScopeNode scope = GetScopeByName(MMC3.Properties.Resources.Internal);
            if (scope != null)
                ESTViewFormHost.SelectScopeNode(scope);
        }
        #endregion

        #region AddInrulesButtonLinkControl_LinkClicked
        /// <summary>
        /// Handles the LinkClicked event of the AddInrulesButtonLinkControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        void AddInrulesButtonLinkControl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The new rule is bound to the incoming collection before the dialog opens, and
            // AddNewRule adds it to that same collection on OK.
            Rule rule = new Rule(); // Create new rule
            rule.RulesCollection = Settings.Default.IncomingRules; // Set rule collection
            // Navigation to the incoming rules list happens only when the rule was added.
            if (AddNewRule(rule)) // Show form and add the rule
                buttonLinkControlGotoInRules_LinkClicked(sender, e); // Go to rules control
        }
        /// <summary>
        /// Shows the rule dialog and adds the rule to its collection when confirmed.
        /// </summary>
        /// <param name="rule">The new rule.</param>
        /// <returns><c>true</c> if the rule was added.</returns>
        static bool AddNewRule(Rule rule)
        {
            // The second constructor argument is passed as false for every new rule created from
            // this panel. The using block disposes the dialog on both the OK and the cancel path.
            using (RuleDialogForm form = new RuleDialogForm(rule, false))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The rule is added to its collection only after the dialog returns OK, so a
                    // cancelled dialog leaves the collection unchanged and the caller does not
                    // navigate.
                    rule.RulesCollection.Add(rule); // Add new rule
                    // Settings.Default.Changed is called after the add, with the target collection
                    // and the new rule, so other listeners learn of the change in addition to the
                    // list's own ListChanged event.
                    Settings.Default.Changed(rule.RulesCollection, new ObjectEventArgs(rule)); // Signal changes
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region buttonLinkControl1_LinkClicked
        /// <summary>
        /// Handles the LinkClicked event of the buttonLinkControl1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        void buttonLinkControl1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Rule rule = new Rule(); // Create new rule
            rule.RulesCollection = Settings.Default.OutgoingRules; // Set rule collection
            if (AddNewRule(rule)) // Show form and add the rule
                buttonLinkControlGotoOutRules_LinkClicked(sender, e); // Go to rules control
        }
        #endregion

        #region buttonLinkControl2_LinkClicked
        /// <summary>
        /// Handles the LinkClicked event of the buttonLinkControl2 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        void buttonLinkControl2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Rule rule = new Rule(); // Create new rule
            rule.RulesCollection = Settings.Default.InternalRules; // Set rule collection
            if (AddNewRule(rule)) // Show form and add the rule
                buttonLinkControlGotoInternRules_LinkClicked(sender, e); // Go to rules control
        }
        #endregion
    }
}
