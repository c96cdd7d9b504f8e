using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Cysaren.Shell.FileSystemNative;

namespace Cysaren.Shell
{
	/// <summary>A ListView that takes the system's (Explorer's) look and shows the sort order in the column headers.</summary>
	public class SystemListView : ListView
	{
		private const string Ascending = " \u25B2", Descending = " \u25BC";

		public SystemListView()
		{
			UseSystemStyles = true;
			UseSystemFont = true;
		}

		/// <summary>If true, EndInit gives the list the Explorer visual style.</summary>
		public bool UseSystemStyles { get; set; }

		/// <summary>If true, EndInit gives the list the system's icon title font.</summary>
		public bool UseSystemFont { get; set; }

		/// <summary>Applies the Explorer visual style (uxtheme, on Windows only).</summary>
		public void EnableSystemStyles()
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				SetWindowTheme(Handle, "explorer", null);
		}

		/// <summary>Shows the sort order of a column by an arrow after its title.</summary>
		public void SetColumnBitmap(int p_Column, SortOrder p_Order)
		{
			if (p_Column < 0 || p_Column >= Columns.Count)
				return;
			string text = Columns[p_Column].Text;
			if (text.EndsWith(Ascending, StringComparison.Ordinal) || text.EndsWith(Descending, StringComparison.Ordinal))
				text = text.Substring(0, text.Length - Ascending.Length);
			Columns[p_Column].Text = text + (p_Order == SortOrder.Ascending ? Ascending : p_Order == SortOrder.Descending ? Descending : string.Empty);
		}

		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
		private static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList);
	}

	/// <summary>Hosts of drop targets.</summary>
	public static class DropTargetHost
	{
		/// <summary>A control whose list items can be drop targets.</summary>
		public interface DropTargetListItem { }
	}

	/// <summary>A list item that shows a shell object, dimmed when the object is hidden or ghosted.</summary>
	public class ShellListBaseItem : ListViewItem
	{
		public ShellListBaseItem(ItemIdList p_ItemIdList, string p_Text)
			: base(p_Text)
		{
			PIDL = p_ItemIdList;
		}

		/// <summary>The absolute id list of the object.</summary>
		public ItemIdList PIDL { get; private set; }

		/// <summary>Dims the item if the shell marks the object as hidden or ghosted.</summary>
		public void RefreshGhostedState()
		{
			var browser = new ShellBrowser { AbsoluteItemIdList = PIDL };
			ForeColor = (browser.Attributes & (SFGAOF.SFGAO_HIDDEN | SFGAOF.SFGAO_GHOSTED)) != 0 ? System.Drawing.SystemColors.GrayText : System.Drawing.SystemColors.WindowText;
		}

		/// <summary>Overlay icons (link, share) come from the system image list, which is a blank placeholder here.</summary>
		public void RefreshOverlayImageIndex()
		{
		}
	}

	/// <summary>A list item that shows a shell object with its details in the list's columns.</summary>
	public class ShellListItem : ShellListBaseItem
	{
		public ShellListItem(ItemIdList p_ItemIdList, string p_Text)
			: base(p_ItemIdList, p_Text)
		{
		}

		/// <summary>Fills the sub items of the list's columns with the shell's details of the object (Size, Type, Date modified…).</summary>
		public void CompleteColumns(bool p_Refresh)
		{
			if (ListView == null || (!p_Refresh && SubItems.Count >= ListView.Columns.Count))
				return;
			while (SubItems.Count > 1)
				SubItems.RemoveAt(1);
			var browser = new ShellBrowser { AbsoluteItemIdList = PIDL };
			for (int column = 1; column < ListView.Columns.Count; column++)
				SubItems.Add(browser.GetDetails(column));
		}
	}
}
