using System;
using System.Windows.Forms;
using Cysaren.ComponentModel;

namespace Cysaren.ExchangeServerToolbox.UserControls
{
    /// <summary>
    /// The bar above the event log's grid: a filter text for one column, and filter, refresh and copy
    /// buttons.
    /// </summary>
    public class LogESTControl : UserControl
    {
        private readonly TextBox m_FilterTextBox = new TextBox();
        private readonly ComboBox m_FilterColumnComboBox = new ComboBox();

        /// <summary>
        /// Called by the copy button; the grid's owner copies the selected rows.
        /// </summary>
        public MethodInvoker CopyToClipboard;

        public LogESTControl()
        {
            m_FilterColumnComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_FilterColumnComboBox.Width = 150;
            m_FilterTextBox.Width = 200;
            m_FilterTextBox.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Enter) ApplyFilter(); };
            FlowLayoutPanel bar = new FlowLayoutPanel();
            bar.Dock = DockStyle.Fill;
            bar.WrapContents = false;
            bar.Controls.Add(m_FilterTextBox);
            bar.Controls.Add(m_FilterColumnComboBox);
            bar.Controls.Add(NewButton(Properties.Resources.Filter, "Filter", ApplyFilter));
            bar.Controls.Add(NewButton(null, "Refresh", RefreshList));
            bar.Controls.Add(NewButton(null, "Copy", delegate { if (CopyToClipboard != null) CopyToClipboard(); }));
            Controls.Add(bar);
        }

        private static Button NewButton(System.Drawing.Image pImage, string pText, MethodInvoker pClick)
        {
            Button button = new Button();
            button.Text = pText;
            button.Image = pImage;
            button.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            button.Click += delegate { pClick(); };
            return button;
        }

        /// <summary>
        /// The grid whose text columns can be filtered.
        /// </summary>
        public DataGridView DataGrid { get; set; }

        /// <summary>
        /// The header of the column that is filtered unless another is chosen.
        /// </summary>
        public string SearchableAndFilterableCollum { get; set; }

        public string FilterText
        {
            get { return m_FilterTextBox.Text; }
            set { m_FilterTextBox.Text = value; }
        }

        /// <summary>
        /// The headers of the grid's text columns, in the grid's order.
        /// </summary>
        public ComboBox FilterColumnComboBox
        {
            get
            {
                if (m_FilterColumnComboBox.Items.Count == 0 && DataGrid != null)
                {
                    foreach (DataGridViewColumn column in DataGrid.Columns)
                    {
                        if (column is DataGridViewTextBoxColumn)
                            m_FilterColumnComboBox.Items.Add(column.HeaderText);
                    }
                    m_FilterColumnComboBox.SelectedItem = SearchableAndFilterableCollum;
                }
                return m_FilterColumnComboBox;
            }
        }

        /// <summary>
        /// Shows only the rows whose chosen column contains the filter text (any case); an empty
        /// filter shows all rows.
        /// </summary>
        public void ApplyFilter()
        {
            string header = (string)FilterColumnComboBox.SelectedItem ?? SearchableAndFilterableCollum;
            DataGridViewColumn filtered = null;
            foreach (DataGridViewColumn column in DataGrid.Columns)
            {
                if (column.HeaderText == header)
                    filtered = column;
            }
            // The current row cannot be hidden.
            DataGrid.CurrentCell = null;
            foreach (DataGridViewRow row in DataGrid.Rows)
            {
                object value = filtered == null ? null : row.Cells[filtered.Index].FormattedValue;
                row.Visible = string.IsNullOrEmpty(FilterText) ||
                    (value != null && value.ToString().IndexOf(FilterText, StringComparison.OrdinalIgnoreCase) >= 0);
            }
        }

        /// <summary>
        /// Reads the event log again.
        /// </summary>
        public void RefreshList()
        {
            LogListBaseWindowsEventLog<ESTMailMessage>.Instance.Refresh();
        }
    }
}
