using System;
using System.IO;
using System.Windows.Forms;
using Cysaren.Shell;

/// <summary>
/// Shows a ShellComboBox, a PathEdit and a ShellChangeNotifier watching a folder (the argument, else the
/// current folder); prints the chosen folder and path and each change in the watched folder.
/// </summary>
static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		string folder = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
		var form = new Form { Text = "Cysaren.Shell example", Width = 520, Height = 110 };
		var combo = new ShellComboBox { Dock = DockStyle.Top };
		var pathEdit = new PathEdit { Dock = DockStyle.Top };
		var notifier = new ShellChangeNotifier();
		combo.SelectedIndexChanged += (s, e) =>
		{
			var item = combo.SelectedItem as ShellComboItem;
			if (item == null)
				return;
			Console.WriteLine("Folder: " + item.PIDL.Path + " (" + item + ")");
			pathEdit.Path = item.PIDL.Path;
		};
		pathEdit.Change += (s, e) => Console.WriteLine("Path: " + pathEdit.Path + (pathEdit.IsValidPath || Directory.Exists(pathEdit.Path) ? string.Empty : " (not found)"));
		notifier.Change += (s, e) => Console.WriteLine("Change: " + e.Event + " " + e.Path1 + (string.IsNullOrEmpty(e.Path2) ? string.Empty : " -> " + e.Path2));
		notifier.Directories.Add(folder);
		notifier.Enabled = true;
		combo.SelectedPath = folder;
		form.Controls.Add(pathEdit);
		form.Controls.Add(combo);
		Console.WriteLine("Watching " + folder);
		Application.Run(form);
	}
}
