/*
 * Lets a user change a rule without touching it until the changes are valid. The constructor makes
 * a separate copy of the rule, and the conditions and actions lists edit only that copy; both
 * lists share one summary list. On OK, CheckRule validates the copy, and only then are its name,
 * conditions and actions moved onto the original, with Enabled taken from the check box. Cancel
 * just closes the dialog, so the copy is thrown away.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    /// <summary>
    /// Edits a rule: its name, whether it is enabled, its conditions and actions and their values.
    /// The rule changes only when the dialog is closed with OK and the rule is complete.
    /// </summary>
    public class RuleDialogForm : Form
    {
        /// <summary>
        /// Static, so one serializer is shared by every dialog; it is used only to copy rules.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Rule));
        /// <summary>
        /// The caller's rule; it is written to only in buttonOK_Click.
        /// </summary>
        private readonly Rule m_Rule;
        /// <summary>
        /// The working copy that the lists edit and that CheckRule validates.
        /// </summary>
        private readonly Rule m_Edited;
        private ComponentResourceManager m_Resources;
        private IContainer components;
        private Label labelName, labelConditions, labelActions, labelSummary;
        private TextBox textBoxName;
        private CheckBox checkBoxEnabled;
        private RuleDialogConditionsList conditionsList;
        private RuleDialogActionsList actionsList;
        private RuleDialogSummeryList summaryList;
        private Button buttonOK, buttonCancel;

        /// <summary>
        /// Edits pRule; with pNonModifyingActionsOnly only actions that leave the mail's content as it is are offered.
        /// </summary>
        public RuleDialogForm(Rule pRule, bool pNonModifyingActionsOnly)
        {
            InitializeComponent();
            m_Rule = pRule;
            using (StringWriter writer = new StringWriter())
            {
                // Writing the rule out and reading it back gives a copy that shares no objects
                // with pRule. Only members the XmlSerializer writes are carried over.
                Serializer.Serialize(writer, pRule);
                m_Edited = (Rule)Serializer.Deserialize(new StringReader(writer.ToString()));
            }
            // Points every condition of the copy at the copy, so conditions refer to the rule
            // being edited.
            m_Edited.Conditions.ForEach(condition => condition.Rule = m_Edited);
            textBoxName.Text = m_Edited.Name;
            checkBoxEnabled.Checked = m_Edited.Enabled;
            actionsList.NonModifyingActionsOnly = pNonModifyingActionsOnly;
            conditionsList.Rule = m_Edited;
            actionsList.Rule = m_Edited;
        }

        /// <summary>
        /// Why the edited rule can't be kept, or null: it needs a name, an action, and each value of
        /// its conditions and actions.
        /// </summary>
        public string CheckRule()
        {
            // Writes the trimmed name into the copy as a side effect, so a name like "  Spam " is
            // saved as "Spam" and a name of only spaces counts as missing.
            m_Edited.Name = textBoxName.Text.Trim();
            if (m_Edited.Name.Length == 0)
                return m_Resources.GetString("NameMissing");
            // At least one action is required, but a rule with no conditions passes.
            if (m_Edited.Actions.Count == 0)
                return m_Resources.GetString("ActionMissing");
            foreach (object item in m_Edited.Conditions.Cast<object>().Concat(m_Edited.Actions))
            {
                // By reflection, finds the first writable string property that is null or empty.
                // Properties of other types and read-only ones are not checked. Conditions come
                // before actions, so the first gap of the first incomplete item is the one
                // reported.
                var empty = item.GetType().GetProperties().FirstOrDefault(p => p.PropertyType == typeof(string) && p.CanWrite && string.IsNullOrEmpty((string)p.GetValue(item, null)));
                if (empty != null)
                    return string.Format(m_Resources.GetString("ValueMissing01"), empty.Name, ConditionActionEventArgs.DisplayName(item.GetType()));
            }
            return null;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            string error = CheckRule();
            if (error != null)
            {
                // The dialog stays open because DialogResult is not set, so the user can fix the
                // rule.
                MessageBox.Show(this, error, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The name was already trimmed by CheckRule.
            m_Rule.Name = m_Edited.Name;
            m_Rule.Enabled = checkBoxEnabled.Checked;
            // The lists move from the copy to the original, so the conditions are pointed back at
            // m_Rule instead of the discarded copy.
            m_Rule.Conditions = m_Edited.Conditions;
            m_Rule.Conditions.ForEach(condition => condition.Rule = m_Rule);
            m_Rule.Actions = m_Edited.Actions;
            // Setting DialogResult closes the modal dialog and tells ShowDialog the result is OK.
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            m_Resources = new ComponentResourceManager(typeof(RuleDialogForm));
            labelName = new Label();
            textBoxName = new TextBox();
            checkBoxEnabled = new CheckBox();
            labelConditions = new Label();
            conditionsList = new RuleDialogConditionsList();
            labelActions = new Label();
            actionsList = new RuleDialogActionsList();
            labelSummary = new Label();
            summaryList = new RuleDialogSummeryList(components);
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();
            foreach (ListView list in new ListView[] { conditionsList, actionsList })
            {
                list.CheckBoxes = true;
                list.View = View.Details;
                list.HeaderStyle = ColumnHeaderStyle.None;
                list.FullRowSelect = true;
                list.MultiSelect = false;
                list.HideSelection = false;
            }
            conditionsList.SummaryList = summaryList;
            actionsList.SummaryList = summaryList;
            summaryList.BorderStyle = BorderStyle.FixedSingle;
            buttonOK.Click += buttonOK_Click;
            buttonCancel.DialogResult = DialogResult.Cancel;
            Control[] controls = { labelName, textBoxName, checkBoxEnabled, labelConditions, conditionsList, labelActions, actionsList, labelSummary, summaryList, buttonOK, buttonCancel };
            string[] names = { "labelName", "textBoxName", "checkBoxEnabled", "labelConditions", "conditionsList", "labelActions", "actionsList", "labelSummary", "summaryList", "buttonOK", "buttonCancel" };
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i].Name = names[i];
                m_Resources.ApplyResources(controls[i], names[i]);
                Controls.Add(controls[i]);
            }
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            m_Resources.ApplyResources(this, "$this");
            Name = "RuleDialogForm";
            ResumeLayout(false);
        }
    }
}
