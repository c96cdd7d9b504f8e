/*
 * Checks how ItemIdList splits, joins, orders and identifies shell objects for entries of the test
 * folder, and how ItemsQueue removes and dequeues items. The Shell collection hands the same
 * TestFolder to each test class, and its indexer gives full paths of entries such as a.txt, b.txt
 * and sub.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cysaren.Shell;
using Xunit;

namespace Cysaren.Tests.Shell
{
    [Collection("Shell")]
    public class ItemIdListTests
    {
        readonly TestFolder folder;

        public ItemIdListTests(TestFolder pFolder)
        {
            folder = pFolder;
        }

        [Fact]
        public void PartsOfAnIdListNameTheFoldersAboveTheObject()
        {
            var file = new ItemIdList(folder["a.txt"]);
            // GetPart takes a start and a count that is clipped at the end: GetPart(0, Count - 1)
            // is the containing folder, GetPart(1, Count) yields Count - 1 items, an empty part is
            // the namespace root, and a start of -1 or Count throws.
            var parent = file.GetPart(0, file.Count - 1);
            Assert.Equal(folder.Path, parent.Path);
            Assert.Equal(folder.Path, parent.Caption);
            Assert.Equal(1, file.LastPart().Count);
            Assert.True(file.GetPart(0, 0).IsRootOfNamespace);
            Assert.Equal(file.Count - 1, file.GetPart(1, file.Count).Count);
            Assert.Throws<ArgumentOutOfRangeException>(() => file.GetPart(file.Count, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => file.GetPart(-1, 1));
        }

        [Fact]
        public void ConcatJoinsAFolderAndARelativeIdList()
        {
            var file = new ItemIdList(folder["a.txt"]);
            var parent = file.GetPart(0, file.Count - 1);
            // The parent joined with the last item equals the file's list again; joining null adds
            // nothing, and the desktop's list acts as an empty prefix.
            Assert.Equal(file, parent.Concat(file.LastPart()));
            Assert.Equal(folder["a.txt"], parent.Concat(file.LastPart()).Path);
            Assert.Equal(parent, parent.Concat(null));
            Assert.Equal(file, new ItemIdList(ShellFolder.Desktop).Concat(file));
        }

        [Fact]
        public void CompareOrdersFoldersBeforeFilesAndByName()
        {
            var a = new ItemIdList(folder["a.txt"]);
            var b = new ItemIdList(folder["b.txt"]);
            var sub = new ItemIdList(folder["sub"]);
            var list = new List<ItemIdList> { b, a, sub };
            // Sort goes by CompareTo: the folder sub comes before the files, and the files follow
            // by name.
            list.Sort();
            Assert.Equal(new[] { sub, a, b }, list);
            // A folder sorts before an item inside it.
            Assert.True(new ItemIdList(folder.Path).CompareTo(a) < 0);
            Assert.True(a.Equals(new ItemIdList(folder["a.txt"])));
            Assert.False(a.Equals((object)null));
            // Equals with null returns false, whereas CompareTo with null throws.
            Assert.Throws<ArgumentNullException>(() => a.CompareTo(null));
        }

        [Fact]
        public void SpecialFoldersAreKnownByTheirIdList()
        {
            var personal = new ItemIdList(ShellFolder.Personal);
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal), personal.Path);
            // The path of the Personal folder, turned back into a list, is still known as that
            // special folder.
            Assert.True(new ItemIdList(personal.Path).IsSpecialFolder(ShellFolder.Personal));
            Assert.Equal(ShellFolder.Drives, new ItemIdList(ShellFolder.Drives).SpecialFolder);
            Assert.Equal(ShellFolder.Unknown, new ItemIdList(folder.Path).SpecialFolder);
            Assert.False(new ItemIdList(folder.Path).IsSpecialFolder(ShellFolder.Printers)); // none here
            Assert.True(new ItemIdList(ShellFolder.Network).IsInNetwork);
            Assert.False(new ItemIdList(folder.Path).IsInNetwork);
            // A path that does not exist still yields an ItemIdList, marked as invalid rather than
            // throwing.
            Assert.True(new ItemIdList(folder["missing"]).IsInvalid);
        }
    }

    public class ItemsQueueTests
    {
        [Fact]
        public void RemoveItemsRemovesEveryMatchingItemAndKeepsTheOrder()
        {
            var queue = new ItemsQueue<string>();
            foreach (string item in new[] { "a1", "b1", "a2", "a3", "b2" })
                queue.Add(item);
            // RemoveItems returns how many matched, here a1, a2 and a3 of five, leaving b1 then b2
            // in their original order.
            Assert.Equal(3, queue.RemoveItems(item => item.StartsWith("a")));
            Assert.Equal(2, queue.Count);
            Assert.Equal("b1", queue.DequeueFirst());
            Assert.Equal("b2", queue.DequeueLast());
            // Dequeuing from the empty queue returns null rather than throwing.
            Assert.Null(queue.DequeueFirst());
            Assert.Throws<ArgumentNullException>(() => queue.RemoveItems(null));
        }
    }
}
