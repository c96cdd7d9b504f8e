using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    /// <summary>
    /// Lists every kind of condition (or action) a rule can have, checked where the rule has one;
    /// checking a kind adds one to the rule, unchecking removes it.
    /// </summary>
    public abstract class RuleDialogConditionAndActionsListBase : ListView, ISupportInitialize
    {
        private Rule m_Rule;
        private RuleDialogSummeryList m_SummaryList;
        private bool m_Filling;

        protected RuleDialogConditionAndActionsListBase()
        {
            Columns.Add(string.Empty, -2);
            AlternateRowBackColor = Color.WhiteSmoke;
        }

        /// <summary>
        /// The kinds of the list: the types its base type names for the XML of the rules.
        /// </summary>
        protected abstract Type BaseType { get; }

        /// <summary>
        /// The rule's conditions or actions.
        /// </summary>
        protected abstract IList ItemsOf(Rule pRule);

        public event ConditionActionEventHandler DataChanged;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rule Rule
        {
            get { return m_Rule; }
            set
            {
                m_Rule = value;
                Fill();
                if (m_SummaryList != null)
                    m_SummaryList.Rule = value;
            }
        }

        /// <summary>
        /// The summary that shows the rule and is refreshed with each change.
        /// </summary>
        public RuleDialogSummeryList SummaryList
        {
            get { return m_SummaryList; }
            set
            {
                m_SummaryList = value;
                if (value != null)
                    value.Rule = m_Rule;
            }
        }

        /// <summary>
        /// Only actions that leave the mail's content as it is.
        /// </summary>
        public bool NonModifyingActionsOnly { get; set; }

        public string CheckedAspectName { get; set; }

        public Color AlternateRowBackColor { get; set; }

        public bool UseAlternatingBackColors { get; set; }

        public int HeaderMaximumHeight { get; set; }

        public bool IsSearchOnSortColumn { get; set; }

        public bool UseOverlays { get; set; }

        /// <summary>
        /// The types a rule may hold, in the order they are named.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Type> Kinds
        {
            get { return BaseType.GetCustomAttributes(typeof(XmlIncludeAttribute), true).Cast<XmlIncludeAttribute>().Select(a => a.Type); }
        }

        private void Fill()
        {
            m_Filling = true;
            BeginUpdate();
            Items.Clear();
            foreach (Type kind in Kinds)
            {
                ListViewItem item = Items.Add(RuleDialogSummeryList.KindText(kind));
                item.Tag = kind;
                item.Checked = m_Rule != null && ItemsOf(m_Rule).Cast<object>().Any(kind.IsInstanceOfType);
                if (UseAlternatingBackColors && item.Index % 2 == 1)
                    item.BackColor = AlternateRowBackColor;
            }
            Enabled = m_Rule != null;
            EndUpdate();
            m_Filling = false;
        }

        protected override void OnItemChecked(ItemCheckedEventArgs e)
        {
            base.OnItemChecked(e);
            if (m_Filling || m_Rule == null)
                return;
            Type kind = (Type)e.Item.Tag;
            IList items = ItemsOf(m_Rule);
            object changed = items.Cast<object>().FirstOrDefault(kind.IsInstanceOfType);
            if (e.Item.Checked && changed == null)
            {
                changed = Activator.CreateInstance(kind);
                Condition condition = changed as Condition;
                if (condition != null)
                    condition.Rule = m_Rule;
                items.Add(changed);
            }
            else if (!e.Item.Checked && changed != null)
            {
                items.Remove(changed);
            }
            else
            {
                return;
            }
            if (m_SummaryList != null)
                m_SummaryList.Rule = m_Rule;
            if (DataChanged != null)
                DataChanged(new ConditionActionEventArgs(changed));
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (Columns.Count > 0)
                Columns[0].Width = ClientSize.Width - 4;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
