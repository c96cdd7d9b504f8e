using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    /// <summary>
    /// The actions a rule can do, one row each, checked where the rule does it: checking adds the
    /// action to the rule, unchecking removes it; the selected action is edited in SummaryList.
    /// </summary>
    public class RuleDialogActionsList : ListView, ISupportInitialize
    {
        private static readonly Type[] cActionTypes = { typeof(RefuseAction), typeof(AbortDeliveryAction), typeof(AutoReplyAction), typeof(AddHeaderAction), typeof(ForwardAction) };

        private Rule m_Rule;
        private bool m_Filling;

        public RuleDialogActionsList()
        {
            Columns.Add(string.Empty, 300);
        }

        public event ConditionActionEventHandler DataChanged;

        public Color AlternateRowBackColor { get; set; }

        public bool UseAlternatingBackColors { get; set; }

        /// <summary>
        /// The name of the property that the check boxes show ("Used": the rule does the action).
        /// </summary>
        public string CheckedAspectName { get; set; }

        public int HeaderMaximumHeight { get; set; }

        public bool IsSearchOnSortColumn { get; set; }

        public bool UseOverlays { get; set; }

        /// <summary>
        /// Lists only the actions that leave the mail's content as it is.
        /// </summary>
        public bool NonModifyingActionsOnly { get; set; }

        public RuleDialogSummeryList SummaryList { get; set; }

        [DefaultValue(null)]
        public Rule Rule
        {
            get { return m_Rule; }
            set
            {
                m_Rule = value;
                if (SummaryList != null)
                    SummaryList.Rule = value;
                Fill();
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Fill();
        }

        /// <summary>
        /// One row per action type, checked where the rule has such an action.
        /// </summary>
        private void Fill()
        {
            m_Filling = true;
            BeginUpdate();
            Items.Clear();
            foreach (Type type in Kinds)
                Items.Add(new ListViewItem(ConditionActionEventArgs.DisplayName(type)) { Tag = type, Checked = ActionOf(type) != null });
            EndUpdate();
            Enabled = m_Rule != null;
            m_Filling = false;
        }

        /// <summary>
        /// The kinds of item the list offers.
        /// </summary>
        protected virtual IEnumerable<Type> Kinds
        {
            get { return cActionTypes.Where(t => !NonModifyingActionsOnly || t != typeof(AddHeaderAction)); }
        }

        /// <summary>
        /// The rule's items of the list's kinds: its actions.
        /// </summary>
        protected virtual IList ItemsOf(Rule pRule)
        {
            return pRule.Actions;
        }

        private object ActionOf(Type pType)
        {
            return m_Rule == null ? null : ItemsOf(m_Rule).Cast<object>().FirstOrDefault(a => a.GetType() == pType);
        }

        protected override void OnItemChecked(ItemCheckedEventArgs e)
        {
            base.OnItemChecked(e);
            if (m_Filling || m_Rule == null)
                return;
            Type type = (Type)e.Item.Tag;
            object action = ActionOf(type);
            if (e.Item.Checked && action == null)
                ItemsOf(m_Rule).Add(action = Activator.CreateInstance(type));
            else if (!e.Item.Checked && action != null)
                ItemsOf(m_Rule).Remove(action);
            else
                return;
            if (SummaryList != null)
                SummaryList.Rule = m_Rule;
            if (DataChanged != null)
                DataChanged(new ConditionActionEventArgs(action));
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SummaryList != null && SelectedItems.Count > 0)
                SummaryList.SelectedItem = ActionOf((Type)SelectedItems[0].Tag);
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            if (UseAlternatingBackColors && e.ItemIndex % 2 == 1 && !e.Item.Selected && e.Item.BackColor != AlternateRowBackColor)
                e.Item.BackColor = AlternateRowBackColor;
            e.DrawDefault = true;
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
        }
    }
}
