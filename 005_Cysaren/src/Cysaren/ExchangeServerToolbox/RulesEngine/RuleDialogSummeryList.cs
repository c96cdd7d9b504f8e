using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Cysaren.ExchangeServerToolbox.RulesEngine
{
    /// <summary>
    /// Shows a rule as sentences ("If the mail is spam, then refuse it with …"); each value is a
    /// link that edits it.
    /// </summary>
    public class RuleDialogSummeryList : UserControl
    {
        private static readonly ComponentResourceManager Texts = new ComponentResourceManager(typeof(RuleDialogSummeryList));
        private static readonly Regex Placeholder = new Regex(@"\{(\w+)\}");
        private Rule m_Rule;

        public RuleDialogSummeryList()
        {
            AutoScroll = true;
        }

        public RuleDialogSummeryList(IContainer pContainer)
            : this()
        {
            pContainer.Add(this);
        }

        public event ConditionActionEventHandler DataChanged;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rule Rule
        {
            get { return m_Rule; }
            set
            {
                m_Rule = value;
                ShowRule();
            }
        }

        /// <summary>
        /// The condition or action whose value was clicked last.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedItem { get; set; }

        /// <summary>
        /// The name of a kind of condition or action, as the lists show it.
        /// </summary>
        public static string KindText(Type pKind)
        {
            return Texts.GetString(pKind.Name) ?? pKind.Name;
        }

        /// <summary>
        /// A condition or action as a sentence part, with the text ranges of its values.
        /// </summary>
        public static string Describe(object pItem, Action<int, int, string> pValueRange = null)
        {
            string template = Texts.GetString(pItem.GetType().Name + ".Summary") ?? KindText(pItem.GetType());
            StringBuilder text = new StringBuilder();
            int done = 0;
            foreach (Match match in Placeholder.Matches(template))
            {
                text.Append(template, done, match.Index - done);
                object value = pItem.GetType().GetProperty(match.Groups[1].Value).GetValue(pItem, null);
                string shown = value == null || value.ToString().Length == 0 ? Texts.GetString("Specify") : value.ToString();
                if (pValueRange != null)
                    pValueRange(text.Length, shown.Length, match.Groups[1].Value);
                text.Append(shown);
                done = match.Index + match.Length;
            }
            return text.Append(template.Substring(done)).ToString();
        }

        /// <summary>
        /// The whole rule as one text.
        /// </summary>
        public static string Describe(Rule pRule)
        {
            return string.Join(" ", Lines(pRule).Select(l => l.Item1 + (l.Item2 == null ? string.Empty : Describe(l.Item2))));
        }

        /// <summary>
        /// The sentence parts of pRule: its lead word and its condition or action (none for the lead alone).
        /// </summary>
        private static Tuple<string, object>[] Lines(Rule pRule)
        {
            var lines = pRule.Conditions.Select((c, i) => Tuple.Create(Texts.GetString(i == 0 ? "If" : "And"), (object)c)).ToList();
            if (lines.Count == 0)
                lines.Add(Tuple.Create(Texts.GetString("ForEveryMail"), (object)null));
            lines.AddRange(pRule.Actions.Select((a, i) => Tuple.Create(Texts.GetString(i == 0 ? "Then" : "And"), (object)a)));
            return lines.ToArray();
        }

        private void ShowRule()
        {
            SuspendLayout();
            Controls.Clear();
            if (m_Rule != null)
            {
                foreach (var line in Enumerable.Reverse(Lines(m_Rule)))
                {
                    object item = line.Item2;
                    var links = new System.Collections.Generic.List<LinkLabel.Link>();
                    LinkLabel label = new LinkLabel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(2) };
                    label.Text = line.Item1 + (item == null ? string.Empty : Describe(item, (start, length, property) => links.Add(new LinkLabel.Link(line.Item1.Length + start, length, property))));
                    label.Links.Clear();
                    links.ForEach(link => label.Links.Add(link));
                    label.LinkClicked += (sender, e) => EditValue(item, (string)e.Link.LinkData);
                    Controls.Add(label);
                }
            }
            ResumeLayout();
        }

        /// <summary>
        /// Asks for a new value of pProperty of the condition or action pItem.
        /// </summary>
        private void EditValue(object pItem, string pProperty)
        {
            SelectedItem = pItem;
            PropertyInfo property = pItem.GetType().GetProperty(pProperty);
            using (Form prompt = new Form { Text = KindText(pItem.GetType()), FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new System.Drawing.Size(360, 90) })
            {
                Control input = property.PropertyType.IsEnum
                    ? new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DataSource = Enum.GetNames(property.PropertyType) }
                    : (Control)new TextBox();
                input.SetBounds(10, 30, 340, 20);
                Button ok = new Button { Text = Texts.GetString("OK"), DialogResult = DialogResult.OK, Bounds = new System.Drawing.Rectangle(194, 60, 75, 23) };
                Button cancel = new Button { Text = Texts.GetString("Cancel"), DialogResult = DialogResult.Cancel, Bounds = new System.Drawing.Rectangle(275, 60, 75, 23) };
                prompt.Controls.AddRange(new[] { new Label { Text = pProperty + ":", Bounds = new System.Drawing.Rectangle(10, 10, 340, 17) }, input, ok, cancel });
                prompt.AcceptButton = ok;
                prompt.CancelButton = cancel;
                prompt.Load += delegate { input.Text = Convert.ToString(property.GetValue(pItem, null)); };
                if (prompt.ShowDialog(this) != DialogResult.OK)
                    return;
                property.SetValue(pItem, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromString(input.Text), null);
            }
            ShowRule();
            if (DataChanged != null)
                DataChanged(new ConditionActionEventArgs(pItem));
        }
    }
}
