using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cysaren.Shell
{
	/// <summary>
	/// Base of the folder combo boxes: owner-drawn indented items and an edit field laid over the box, with shell
	/// autocompletion; Enter in the edit field activates the typed path.
	/// </summary>
	[ToolboxItem(false)]
	public class CustomFolderComboBox : ComboBox, ISupportInitialize, ISupportInitializeNotification
	{
		private const int IndentWidth = 10;
		private readonly TextBox m_OverlayTextBox = new TextBox();
		private PathEdit.ShellAutoComplete m_AutoCompleteMode = PathEdit.ShellAutoComplete.FileSystem | PathEdit.ShellAutoComplete.Url;
		private bool m_Initialized = true;
		private object m_SelectedItem;

		/// <summary>Raised when a Show… option changed and the list must be redrawn or refilled.</summary>
		public event EventHandler<ShowOptionEventArgs> ShowOptionChangedEvent;
		/// <summary>Raised when initialization (EndInit) is complete.</summary>
		public event EventHandler Initialized;

		public CustomFolderComboBox()
		{
			m_OverlayTextBox.BorderStyle = BorderStyle.None;
			m_OverlayTextBox.HandleCreated += (sender, e) => ShellAutoCompletionMode = m_AutoCompleteMode;
			m_OverlayTextBox.KeyDown += OverlayTextBoxKeyDown;
			Controls.Add(m_OverlayTextBox);
		}

		/// <summary>The edit field laid over the selected item.</summary>
		protected internal TextBox OverlayTextBox
		{
			get { return m_OverlayTextBox; }
		}

		/// <summary>The shell autocompletion of the edit field; Disabled hides the edit field.</summary>
		protected PathEdit.ShellAutoComplete ShellAutoCompletionMode
		{
			get { return m_AutoCompleteMode; }
			set
			{
				m_AutoCompleteMode = value;
				m_OverlayTextBox.Visible = value != PathEdit.ShellAutoComplete.Disabled;
				FileSystemNative.NativeMethods.EnableShellAutoComplete(m_OverlayTextBox, (value & PathEdit.ShellAutoComplete.FileSystem) != 0, (value & PathEdit.ShellAutoComplete.Url) != 0);
			}
		}

		[Browsable(false)]
		public bool IsInitialized
		{
			get { return m_Initialized; }
		}

		public void BeginInit()
		{
			m_Initialized = false;
		}

		public void EndInit()
		{
			m_Initialized = true;
			if (Initialized != null)
				Initialized(this, EventArgs.Empty);
		}

		/// <summary>Raises ShowOptionChangedEvent.</summary>
		protected void OnShowOptionChanged(object p_Sender, bool p_NeedFullRefresh)
		{
			if (ShowOptionChangedEvent != null)
				ShowOptionChangedEvent(p_Sender, new ShowOptionEventArgs(p_NeedFullRefresh));
		}

		/// <summary>Called with the text of the edit field when the user presses Enter in it.</summary>
		internal virtual void ActivateSelectedItem(string p_Path)
		{
		}

		/// <summary>Shows the selected item in the edit field: its path, or its name if it has none.</summary>
		public void UpdateOverlayTextBox()
		{
			var item = SelectedItem as ShellComboItem;
			m_OverlayTextBox.Text = item == null ? string.Empty : (item.PIDL.Path.Length > 0 ? item.PIDL.Path : item.ToString());
		}

		private void OverlayTextBoxKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				ActivateSelectedItem(m_OverlayTextBox.Text);
			else if (e.KeyCode == Keys.Escape)
				UpdateOverlayTextBox();
			else
				return;
			e.Handled = true;
		}

		/// <summary>Raised only when another item is selected: removing items before the selected one moves it without selecting anew, as in the native combo box.</summary>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			if (SelectedItem != null && SelectedItem == m_SelectedItem)
				return;
			m_SelectedItem = SelectedItem;
			base.OnSelectedIndexChanged(e);
			UpdateOverlayTextBox();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			int buttonWidth = SystemInformation.VerticalScrollBarWidth;
			m_OverlayTextBox.SetBounds(3, 3, Math.Max(0, ClientSize.Width - buttonWidth - 6), Math.Max(0, ClientSize.Height - 6));
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index >= 0 && e.Index < Items.Count)
			{
				var item = Items[e.Index] as ShellComboItem;
				int indent = item == null || (e.State & DrawItemState.ComboBoxEdit) != 0 ? 0 : item.Indent * IndentWidth;
				TextRenderer.DrawText(e.Graphics, Items[e.Index].ToString(), e.Font, new Point(e.Bounds.X + indent + 2, e.Bounds.Y), e.ForeColor);
			}
			e.DrawFocusRectangle();
			base.OnDrawItem(e);
		}
	}

	/// <summary>An item of a folder combo box: an id list with its name, indent and whether refreshes keep it.</summary>
	public class ShellComboItem : IComparable<ShellComboItem>
	{
		private readonly string m_Caption;

		public ShellComboItem(ItemIdList p_ItemIdList, string p_Caption, int p_Indent, bool p_Persistent)
		{
			PIDL = p_ItemIdList;
			m_Caption = p_Caption;
			Indent = p_Indent;
			IsPersistent = p_Persistent;
		}

		public ItemIdList PIDL { get; private set; }
		public int Indent { get; private set; }
		public bool IsPersistent { get; private set; }

		/// <summary>Items sort in the order of the shell namespace.</summary>
		public int CompareTo(ShellComboItem p_Other)
		{
			return PIDL.CompareTo(p_Other.PIDL);
		}

		public override string ToString()
		{
			return m_Caption;
		}
	}

	/// <summary>Tells whether a changed Show… option needs the list to be refilled or only redrawn.</summary>
	public class ShowOptionEventArgs : EventArgs
	{
		public ShowOptionEventArgs(bool p_NeedFullRefresh)
		{
			NeedFullRefresh = p_NeedFullRefresh;
		}

		public bool NeedFullRefresh { get; private set; }
	}
}
