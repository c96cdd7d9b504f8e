/*
 * Exercises the shell controls on the shared test folder: change notification, the folder combo,
 * the path editor, the folder browser and the sortable list view. Several results arrive
 * asynchronously, so TestFolder.PumpUntil pumps messages until a condition holds or a limit passes
 * and returns whether it held. Files with TestFolder.Extension are opened through the shell, and a
 * matching .opened file appearing shows that the open took place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cysaren.Shell;
using Xunit;

namespace Cysaren.Tests.Shell
{
    [Collection("Shell")]
    public class ShellControlsTests
    {
        readonly TestFolder folder;

        public ShellControlsTests(TestFolder pFolder)
        {
            folder = pFolder;
        }

        [Fact]
        public void ShellChangeNotifierReportsAFileCreatedInAWatchedFolder()
        {
            var changes = new List<ChangeNotificationEventArgs>();
            using (var notifier = new ShellChangeNotifier())
            {
                notifier.Change += (s, e) => changes.Add(e);
                // Changes are reported only for folders in Directories and only while Enabled is
                // true.
                notifier.Directories.Add(folder.Path);
                notifier.Enabled = true;
                File.WriteAllText(folder["created.txt"], "new");
                Assert.True(TestFolder.PumpUntil(() => changes.Any(c => c.Event == NotificationEvents.FileCreate)));
                // Path1 of the event carries the full path of the created file.
                Assert.Equal(folder["created.txt"], changes.First(c => c.Event == NotificationEvents.FileCreate).Path1);

                notifier.Enabled = false;
                changes.Clear();
                File.WriteAllText(folder["unwatched.txt"], "new");
                // The result is ignored: no change is expected, so running into the limit is the
                // passing case.
                TestFolder.PumpUntil(() => changes.Count > 0, 2);
                Assert.Empty(changes);
            }
        }

        [Fact]
        public void ShellComboBoxNavigatesFoldersAndOpensATypedFile()
        {
            using (var combo = new ShellComboBox())
            {
                // Setting SelectedPath selects the folder's item, which shows the folder's name,
                // and puts its full path in the overlay text box; the first item is Desktop.
                combo.SelectedPath = folder["sub"];
                Assert.Equal(folder["sub"], combo.SelectedPath);
                Assert.Equal("sub", combo.SelectedItem.ToString());
                Assert.Equal(folder["sub"], combo.OverlayTextBox.Text);
                Assert.Equal("Desktop", combo.Items[0].ToString());

                // Refreshing the list, as opening it does, keeps the folder.
                combo.SmartRefresh();
                Assert.Equal(folder["sub"], combo.SelectedPath);
                Assert.Equal("sub", combo.SelectedItem.ToString());

                // GoUp moves to the parent folder and returns true.
                Assert.True(combo.GoUp());
                Assert.Equal(folder.Path, combo.SelectedPath);

                // Activating a folder path navigates into that folder.
                combo.ActivateSelectedItem(folder["sub"]);
                Assert.Equal(folder["sub"], combo.SelectedPath);

                // a path that does not exist leaves the combo where it was
                combo.OverlayTextBox.Text = folder["missing"];
                combo.ActivateSelectedItem(folder["missing"]);
                Assert.Equal(folder["sub"], combo.SelectedPath);
                // The overlay text goes back to the current folder instead of keeping the typed
                // path.
                Assert.Equal(folder["sub"], combo.OverlayTextBox.Text);

                File.WriteAllText(folder["typed" + TestFolder.Extension], "typed");
                // Activating a file path opens it through the shell instead of navigating.
                combo.ActivateSelectedItem(folder["typed" + TestFolder.Extension]);
                Assert.True(TestFolder.PumpUntil(() => File.Exists(folder["typed" + TestFolder.Extension + ".opened"])));
            }
        }

        [Fact]
        public void PathEditValidatesThePathAndCompletesItFromTheFileSystem()
        {
            using (var form = new Form())
            {
                var pathEdit = new PathEdit { FolderMode = true, DialogTitle = "Pick a place" };
                form.Controls.Add(pathEdit);
                form.Show();

                // The browse dialogs carry the title.
                Assert.Single(Cysaren.Tests.Console.ConsolePages.Answering(pathEdit.Button.PerformClick));
                Assert.Equal("Pick a place", pathEdit.FolderBrowserDialog.Description);
                pathEdit.FolderMode = false;
                Assert.Single(Cysaren.Tests.Console.ConsolePages.Answering(pathEdit.Button.PerformClick));
                Assert.Equal("Pick a place", pathEdit.FileBrowserDialog.Title);
                pathEdit.FolderMode = true;
                // Change fires once per Path assignment, whatever the validity: a valid folder, a
                // missing folder and a valid file give 3.
                int changes = 0;
                pathEdit.Change += (s, e) => changes++;

                pathEdit.Path = folder.Path;
                Assert.True(pathEdit.IsValidPath);
                pathEdit.Path = folder["missing"];
                Assert.False(pathEdit.IsValidPath);
                pathEdit.FolderMode = false;
                pathEdit.Path = folder["a.txt"];
                Assert.True(pathEdit.IsValidPath);
                Assert.Equal(3, changes);

                // Typing a folder path that ends in a separator fills the auto-complete source
                // with that folder's entries, such as b.txt.
                pathEdit.TextBox.Text = folder.Path + "/";
                Assert.Equal(AutoCompleteMode.SuggestAppend, pathEdit.TextBox.AutoCompleteMode);
                Assert.Contains(folder["b.txt"], pathEdit.TextBox.AutoCompleteCustomSource.Cast<string>());
            }
        }

        [Fact]
        public void ShellBrowserEnumeratesAFolderAndRunsTheDefaultVerb()
        {
            var found = new Dictionary<string, bool>();
            using (var browser = new ShellBrowser { Folder = folder.Path })
            {
                // Next steps through the folder's entries and returns false after the last; the
                // name and IsFolder refer to the current entry.
                while (browser.Next())
                    found[browser.GetShellObjectName()] = browser.IsFolder;
                Assert.Equal(folder.Path, browser.Folder);
            }
            Assert.False(found["a.txt"]);
            Assert.True(found["sub"]);

            string file = folder["open" + TestFolder.Extension];
            File.WriteAllText(file, "open me");
            // An empty verb runs the file's default command.
            new ShellBrowser(file).InvokeContextMenuCommand(string.Empty);
            Assert.True(TestFolder.PumpUntil(() => File.Exists(file + ".opened")));
            // The same call on a.txt throws Win32Exception, and a path that does not exist fails
            // already in the constructor.
            Assert.Throws<Win32Exception>(() => new ShellBrowser(folder["a.txt"]).InvokeContextMenuCommand(string.Empty));
            Assert.Throws<FileNotFoundException>(() => new ShellBrowser(folder["missing.txt"]));
        }

        // The list-view base sorts by the clicked column and toggles the order
        [Fact]
        public void ShellListViewSortsByColumn()
        {
            using (var form = new Form())
            {
                var list = new CysarenBaseShellListView { View = View.Details };
                form.Controls.Add(list);
                form.Show();
                list.Columns.Add("Name");
                list.Columns.Add("Size");
                foreach (string name in new[] { "b.txt", "a.txt" })
                {
                    var item = new ShellListItem(new ItemIdList(folder[name]), name);
                    list.Items.Add(item);
                    item.CompleteColumns(true);
                }
                // CompleteColumns fills the remaining columns; b.txt, added first, shows 2 KB in
                // the size column.
                Assert.Equal("2 KB", list.Items[0].SubItems[1].Text);
                ((ISupportInitialize)list).EndInit();
                list.Sorting = SortOrder.Ascending;

                // Setting SortColumn sorts by that column and marks its header with an arrow;
                // setting the same column again reverses the order, and a column beyond the two
                // that exist throws.
                list.SortColumn = 0;
                Assert.Equal(new[] { "a.txt", "b.txt" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.Equal("Name \u25B2", list.Columns[0].Text);
                list.SortColumn = 0;
                Assert.Equal(new[] { "b.txt", "a.txt" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.Throws<ArgumentOutOfRangeException>(() => list.SortColumn = 5);
            }
        }
    }
}
