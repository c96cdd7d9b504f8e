// Stand-in for shlwapi SHAutoComplete: file-system completion on a TextBox from the entries of the folder
// being typed. URL completion (SHACF_URLHISTORY/URLMRU) offers nothing here: this machine keeps no URL history.
using System;
using System.IO;
using System.Windows.Forms;

namespace WindowsShell
{
	/// <summary>Shell autocompletion on an edit control.</summary>
	public static class AutoComplete
	{
		public const int SHACF_FILESYSTEM = 0x1;
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<TextBox, string> filledFolders = new System.Runtime.CompilerServices.ConditionalWeakTable<TextBox, string>();

		/// <summary>SHAutoComplete: turns file-system completion on or off for the TextBox with the given handle.</summary>
		public static int SHAutoComplete(IntPtr hwndEdit, int flags)
		{
			var textBox = Control.FromHandle(hwndEdit) as TextBox;
			if (textBox == null)
				return unchecked((int)0x80070057);
			textBox.TextChanged -= Fill;
			if ((flags & SHACF_FILESYSTEM) == 0)
			{
				textBox.AutoCompleteMode = AutoCompleteMode.None;
				return ShellNamespace.S_OK;
			}
			textBox.AutoCompleteCustomSource = new AutoCompleteStringCollection();
			filledFolders.Remove(textBox);
			textBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
			textBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			textBox.TextChanged += Fill;
			Fill(textBox, EventArgs.Empty);
			return ShellNamespace.S_OK;
		}

		/// <summary>Offers the entries of the folder that the typed text is in.</summary>
		static void Fill(object sender, EventArgs e)
		{
			var textBox = (TextBox)sender;
			string text = textBox.Text;
			if (text.Length == 0 || text.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
				return;
			string folder = text.EndsWith("/", StringComparison.Ordinal) ? text : Path.GetDirectoryName(text);
			string filled;
			if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder) || (filledFolders.TryGetValue(textBox, out filled) && filled == folder))
				return;
			filledFolders.Remove(textBox);
			filledFolders.Add(textBox, folder);
			textBox.AutoCompleteCustomSource.Clear();
			try
			{
				textBox.AutoCompleteCustomSource.AddRange(Directory.GetFileSystemEntries(folder));
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
			{
			}
		}
	}
}
