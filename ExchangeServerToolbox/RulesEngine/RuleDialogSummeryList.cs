/*
 * Shows a rule as one line of text above a property grid for the selected condition or action.
 * Setting Rule refreshes the text and drops a selection that no longer belongs to the rule. Each
 * value edited in the grid raises DataChanged with the selected item.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    /// <summary>
    /// What a rule does, in words, and the settings of its selected condition or action to edit.
    /// </summary>
    public class RuleDialogSummeryList : UserControl
    {
        private readonly Label m_Summary = new Label { Dock = DockStyle.Top, Height = 60 };
        private readonly PropertyGrid m_Properties = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false, PropertySort = PropertySort.NoSort };
        private Rule m_Rule;

        public RuleDialogSummeryList(IContainer pContainer)
        {
            // When a container is given, the control is disposed along with it.
            if (pContainer != null)
                pContainer.Add(this);
            // The Fill grid is added before the Top label, so the label takes its strip first and
            // the grid fills what remains.
            Controls.Add(m_Properties);
            Controls.Add(m_Summary);
            m_Properties.PropertyValueChanged += (sender, e) =>
            {
                if (DataChanged != null)
                    DataChanged(new ConditionActionEventArgs(SelectedItem));
            };
        }

        public event ConditionActionEventHandler DataChanged;

        [DefaultValue(null)]
        public Rule Rule
        {
            get { return m_Rule; }
            set
            {
                m_Rule = value;
                m_Summary.Text = value == null ? string.Empty : Describe(value);
                // && binds tighter than ||, so the selection is cleared when the rule is null or
                // holds the item in neither its actions nor its conditions.
                if (SelectedItem != null && (value == null || !value.Actions.Contains(SelectedItem) && !value.Conditions.Contains(SelectedItem)))
                    SelectedItem = null;
            }
        }

        /// <summary>
        /// pRule in words: its conditions, then its actions.
        /// </summary>
        public static string Describe(Rule pRule)
        {
            // For two conditions A and B and one action C this gives "A, B: C", where each part is
            // a type's display name.
            return string.Join(", ", pRule.Conditions.Select(c => ConditionActionEventArgs.DisplayName(c.GetType()))) + ": "
                + string.Join(", ", pRule.Actions.Select(a => ConditionActionEventArgs.DisplayName(a.GetType())));
        }

        /// <summary>
        /// The condition or action whose settings are edited.
        /// </summary>
        [DefaultValue(null)]
        public object SelectedItem
        {
            get { return m_Properties.SelectedObject; }
            set { m_Properties.SelectedObject = value; }
        }
    }
}
