/*
 * Shows a rule collection in a list view. Each row shows a rule's name and description, has a
 * check box for Enabled, and keeps the Rule itself in its Tag. Fill rebuilds every row whenever
 * the collection raises ListChanged. The m_Filling flag stops the control's own check-box updates
 * and item resets from starting further rebuilds or handlers. Adding and editing go through
 * RuleDialogForm and removing is done directly, and each of these, like checking a box, raises
 * RuleChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Cysaren.Data;
using Cysaren.Utils;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    /// <summary>
    /// Lists the rules of a collection in the order they are applied, each checked while enabled,
    /// and adds, edits and removes them through the rule dialog.
    /// </summary>
    public class RulesList : UserControl
    {
        private ComponentResourceManager m_Resources;
        private ListView listViewRules;
        private Button buttonAdd, buttonEdit, buttonRemove;
        /// <summary>
        /// While assigned, this control is subscribed to the collection's ListChanged.
        /// </summary>
        private RulesCollection m_Rules;
        /// <summary>
        /// Kept so that a path set before Rules is still applied when the collection is assigned.
        /// </summary>
        private string m_RulesSavePath;
        /// <summary>
        /// True during Fill and while this control resets an item itself. It makes ItemChecked and
        /// ListChanged do nothing.
        /// </summary>
        private bool m_Filling;

        public RulesList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised with an ObjectEventArgs of the rule that was added, edited, enabled, disabled or removed.
        /// </summary>
        public event EventHandler RuleChanged;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RulesCollection Rules
        {
            get { return m_Rules; }
            set
            {
                // Unsubscribes from the old collection so its changes no longer rebuild this list.
                if (m_Rules != null)
                    m_Rules.ListChanged -= Rules_ListChanged;
                m_Rules = value;
                if (m_Rules != null)
                {
                    // An empty path leaves the new collection's own SavePath unchanged.
                    if (!string.IsNullOrEmpty(m_RulesSavePath))
                        m_Rules.SavePath = m_RulesSavePath;
                    m_Rules.ListChanged += Rules_ListChanged;
                }
                Fill();
            }
        }

        /// <summary>
        /// The file the rules are saved to.
        /// </summary>
        public string RulesSavePath
        {
            get { return m_RulesSavePath; }
            set
            {
                m_RulesSavePath = value;
                if (m_Rules != null && !string.IsNullOrEmpty(value))
                    m_Rules.SavePath = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rule SelectedRule
        {
            get { return listViewRules.SelectedItems.Count == 0 ? null : (Rule)listViewRules.SelectedItems[0].Tag; }
            set
            {
                foreach (ListViewItem item in listViewRules.Items)
                    item.Selected = item.Tag == value;
            }
        }

        /// <summary>
        /// The rule dialog offers only actions that leave the mail's content as it is.
        /// </summary>
        public bool NonModifyingActionsOnly { get; set; }

        private void Rules_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (!m_Filling)
                Fill();
        }

        private void Fill()
        {
            m_Filling = true;
            // The selection is remembered by reference and restored after the rebuild. If that
            // rule is gone, nothing is selected.
            Rule selected = SelectedRule;
            listViewRules.BeginUpdate();
            listViewRules.Items.Clear();
            if (m_Rules != null)
            {
                foreach (Rule rule in m_Rules)
                {
                    ListViewItem item = listViewRules.Items.Add(rule.Name);
                    item.SubItems.Add(RuleDialogSummeryList.Describe(rule));
                    // Setting Checked raises ItemChecked, and m_Filling makes the handler ignore
                    // it.
                    item.Checked = rule.Enabled;
                    item.Tag = rule;
                }
            }
            listViewRules.EndUpdate();
            SelectedRule = selected;
            // Add needs a collection. Edit and Remove follow the selection through
            // SelectedIndexChanged.
            buttonAdd.Enabled = m_Rules != null;
            m_Filling = false;
        }

        private void OnRuleChanged(Rule pRule)
        {
            if (RuleChanged != null)
                RuleChanged(this, new ObjectEventArgs(pRule));
        }

        private void listViewRules_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            Rule rule = (Rule)e.Item.Tag;
            // Returns when the check already matches Enabled, so no RuleChanged is raised without
            // a real change.
            if (m_Filling || rule.Enabled == e.Item.Checked)
                return;
            rule.Enabled = e.Item.Checked;
            m_Filling = true;
            // The flag keeps the resulting ListChanged from rebuilding all rows while the check
            // event is still being handled.
            m_Rules.ResetItem(m_Rules.IndexOf(rule));
            m_Filling = false;
            OnRuleChanged(rule);
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            Rule rule = new Rule();
            rule.RulesCollection = m_Rules;
            using (RuleDialogForm form = new RuleDialogForm(rule, NonModifyingActionsOnly))
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            // The new rule joins the collection only after OK, so Cancel leaves no trace.
            m_Rules.Add(rule);
            SelectedRule = rule;
            OnRuleChanged(rule);
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            Rule rule = SelectedRule;
            if (rule == null)
                return;
            // On OK the dialog has already changed the rule in place; Cancel leaves it as it was.
            using (RuleDialogForm form = new RuleDialogForm(rule, NonModifyingActionsOnly))
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            // Resetting the item makes the collection report the change so Fill shows the new name
            // and description.
            m_Rules.ResetItem(m_Rules.IndexOf(rule));
            OnRuleChanged(rule);
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            Rule rule = SelectedRule;
            if (rule == null)
                return;
            // Removal happens at once, without asking the user first.
            m_Rules.Remove(rule);
            OnRuleChanged(rule);
        }

        private void listViewRules_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Double-clicking also reaches buttonEdit_Click, which does nothing when no rule is
            // selected.
            buttonEdit.Enabled = buttonRemove.Enabled = SelectedRule != null;
        }

        /// <summary>
        /// All three buttons start disabled. Fill enables Add once Rules is assigned.
        /// </summary>
        private void InitializeComponent()
        {
            m_Resources = new ComponentResourceManager(typeof(RulesList));
            SuspendLayout();
            FlowLayoutPanel buttons = this.AddControl<FlowLayoutPanel>(m_Resources, "panelButtons");
            buttonAdd = buttons.AddControl<Button>(m_Resources, "buttonAdd");
            buttonEdit = buttons.AddControl<Button>(m_Resources, "buttonEdit");
            buttonRemove = buttons.AddControl<Button>(m_Resources, "buttonRemove");
            listViewRules = this.AddControl<ListView>(m_Resources, "listViewRules");
            listViewRules.BringToFront();
            listViewRules.View = View.Details;
            listViewRules.CheckBoxes = true;
            listViewRules.FullRowSelect = true;
            listViewRules.MultiSelect = false;
            listViewRules.HideSelection = false;
            listViewRules.Columns.Add(m_Resources.GetString("columnName"), 160);
            listViewRules.Columns.Add(m_Resources.GetString("columnRule"), 400);
            listViewRules.ItemChecked += listViewRules_ItemChecked;
            listViewRules.SelectedIndexChanged += listViewRules_SelectedIndexChanged;
            listViewRules.DoubleClick += buttonEdit_Click;
            buttonAdd.Click += buttonAdd_Click;
            buttonEdit.Click += buttonEdit_Click;
            buttonRemove.Click += buttonRemove_Click;
            buttonEdit.Enabled = buttonRemove.Enabled = buttonAdd.Enabled = false;
            m_Resources.ApplyResources(this, "$this");
            Name = "RulesList";
            ResumeLayout(false);
        }
    }
}
