using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

namespace Cysaren.Forms.SearchableControls
{
    /// <summary>
    /// A list box whose selected entries the user can delete (Delete key or the context menu) and
    /// into which lines of text can be pasted (Ctrl+V). Entries go to and from its DataSource list
    /// when it has one, so the list's own remove logic runs.
    /// </summary>
    public class SearchableListBox : ListBox
    {
        public SearchableListBox()
        {
            ContextMenuItemDelete = new ToolStripMenuItem("Delete", null, (sender, e) => DeleteSelectedItems());
            ContextMenuStrip = new ContextMenuStrip();
            ContextMenuStrip.Items.Add(ContextMenuItemDelete);
            ContextMenuStrip.Opening += (sender, e) => e.Cancel = !AllowDelete || SelectedItems.Count == 0;
        }

        /// <summary>
        /// The context menu's item that deletes the selected entries.
        /// </summary>
        public ToolStripMenuItem ContextMenuItemDelete { get; private set; }

        public bool AllowDelete { get; set; }

        public bool AllowPaste { get; set; }

        /// <summary>
        /// Removes the selected entries from the list (from DataSource when it is set).
        /// </summary>
        public void DeleteSelectedItems()
        {
            IList list = DataSource as IList ?? Items;
            foreach (object item in SelectedItems.Cast<object>().ToArray())
                list.Remove(item);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && AllowDelete)
                DeleteSelectedItems();
            else if (e.KeyData == (Keys.Control | Keys.V) && AllowPaste && Clipboard.ContainsText())
            {
                IList list = DataSource as IList ?? Items;
                foreach (string line in Clipboard.GetText().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    list.Add(line.Trim());
            }
            base.OnKeyDown(e);
        }
    }
}
