// Stand-in for the Windows shell namespace (shell32: the desktop IShellFolder, SHGetSpecialFolderLocation,
// SHGetPathFromIDList) over this machine's file system. Item id lists are real ones in COM task memory:
// each item is [cb:2][type:1][payload], the list ends with a zero cb. Types: 0x1F a virtual folder of the
// desktop (payload: its CSIDL), 0x2F the file-system root, 0x31 a folder, 0x32 a file (payload: UTF-8 name).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace WindowsShell
{
	/// <summary>The shell namespace: the desktop, its virtual folders (Computer, Network, Recycle Bin) and the file system below.</summary>
	public static class ShellNamespace
	{
		public const int S_OK = 0;
		public const int E_FAIL = unchecked((int)0x80004005);
		public const int E_FILENOTFOUND = unchecked((int)0x80070002);
		const byte Virtual = 0x1F, Root = 0x2F, Folder = 0x31, File = 0x32;
		const int Drives = 0x11, Network = 0x12, BitBucket = 0x0A;
		static readonly int[] VirtualFolders = { Drives, Network, BitBucket };
		static readonly string[] VirtualNames = { "Computer", "Network", "Recycle Bin" };
		// SFGAO bits and SHGDN/SHCONTF flags the shell uses
		const int SFGAO_FOLDER = 0x20000000, SFGAO_FILESYSTEM = 0x40000000, SFGAO_FILESYSANCESTOR = 0x10000000,
			SFGAO_HIDDEN = 0x80000, SFGAO_STREAM = 0x400000, SFGAO_HASSUBFOLDER = unchecked((int)0x80000000);
		const int SHGDN_INFOLDER = 1, SHGDN_FORPARSING = 0x8000, SHCONTF_FOLDERS = 0x20, SHCONTF_NONFOLDERS = 0x40, SHCONTF_INCLUDEHIDDEN = 0x80;

		struct Item
		{
			public byte Type;
			public byte[] Data;
			public string Name { get { return Type == Virtual ? VirtualNames[Array.IndexOf(VirtualFolders, (int)Data[0])] : Encoding.UTF8.GetString(Data); } }
		}

		static string DesktopDirectory
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory); }
		}

		static List<Item> Read(IntPtr pidl)
		{
			var items = new List<Item>();
			for (int cb; pidl != IntPtr.Zero && (cb = (ushort)Marshal.ReadInt16(pidl)) != 0; pidl += cb)
			{
				var item = new Item { Type = Marshal.ReadByte(pidl, 2), Data = new byte[cb - 3] };
				Marshal.Copy(pidl + 3, item.Data, 0, item.Data.Length);
				items.Add(item);
			}
			return items;
		}

		static IntPtr Write(IEnumerable<Item> items)
		{
			var bytes = new List<byte>();
			foreach (var item in items)
			{
				bytes.AddRange(BitConverter.GetBytes((ushort)(item.Data.Length + 3)));
				bytes.Add(item.Type);
				bytes.AddRange(item.Data);
			}
			bytes.AddRange(new byte[2]);
			IntPtr pidl = Marshal.AllocCoTaskMem(bytes.Count);
			Marshal.Copy(bytes.ToArray(), 0, pidl, bytes.Count);
			return pidl;
		}

		static Item NewItem(byte type, string name)
		{
			return new Item { Type = type, Data = Encoding.UTF8.GetBytes(name) };
		}

		static List<Item> Join(IntPtr folder, IntPtr child)
		{
			var items = Read(folder);
			items.AddRange(Read(child));
			return items;
		}

		/// <summary>The file-system path of an item list, "" for a virtual folder (the desktop is its directory).</summary>
		static string PathOf(List<Item> items)
		{
			string path = items.Count == 0 ? DesktopDirectory : null;
			foreach (var item in items)
			{
				if (item.Type == Virtual)
					path = item.Data[0] == BitBucket ? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Trash/files") : null;
				else
					path = item.Type == Root ? item.Name : System.IO.Path.Combine(path ?? DesktopDirectory, item.Name);
			}
			return items.Count > 0 && items[items.Count - 1].Type == Virtual ? string.Empty : path;
		}

		/// <summary>SHGetPathFromIDList.</summary>
		public static bool SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath)
		{
			string path = PathOf(Read(pidl));
			pszPath.Length = 0;
			pszPath.Append(path);
			return path.Length > 0;
		}

		/// <summary>The item list of a file-system path, whether the object exists or not (as in a change notice).</summary>
		public static IntPtr PidlFromPath(string path)
		{
			var items = new List<Item> { new Item { Type = Virtual, Data = new[] { (byte)Drives } }, NewItem(Root, "/") };
			string current = "/";
			foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				current = System.IO.Path.Combine(current, part);
				items.Add(NewItem(Directory.Exists(current) ? Folder : File, part));
			}
			return Write(items);
		}

		/// <summary>IShellFolder.ParseDisplayName of the desktop: "" is the desktop, else an absolute path of an existing object.</summary>
		public static int ParseDisplayName(string name, out IntPtr pidl)
		{
			pidl = IntPtr.Zero;
			if (string.IsNullOrEmpty(name))
			{
				pidl = Write(new Item[0]);
				return S_OK;
			}
			string full;
			try
			{
				full = System.IO.Path.GetFullPath(name);
			}
			catch (Exception)
			{
				return E_FAIL;
			}
			if (!System.IO.File.Exists(full) && !Directory.Exists(full))
				return E_FILENOTFOUND;
			pidl = PidlFromPath(full);
			return S_OK;
		}

		/// <summary>SHGetSpecialFolderLocation: the virtual folders, or the path that the CSIDL names on this machine.</summary>
		public static int SHGetSpecialFolderLocation(int csidl, out IntPtr pidl)
		{
			pidl = IntPtr.Zero;
			if (Array.IndexOf(VirtualFolders, csidl) >= 0)
			{
				pidl = Write(new[] { new Item { Type = Virtual, Data = new[] { (byte)csidl } } });
				return S_OK;
			}
			string path;
			try
			{
				path = csidl == 0 ? string.Empty : Environment.GetFolderPath((Environment.SpecialFolder)csidl);
			}
			catch (ArgumentException)
			{
				return E_FAIL;
			}
			if (csidl != 0 && (path.Length == 0 || !Directory.Exists(path)))
				return E_FAIL;
			return ParseDisplayName(path, out pidl);
		}

		/// <summary>IShellFolder.EnumObjects: the child items (one-item lists) of a folder.</summary>
		public static List<IntPtr> EnumObjects(IntPtr folder, int flags)
		{
			var items = Read(folder);
			var children = new List<Item>();
			string path = PathOf(items);
			if (items.Count == 0 && (flags & SHCONTF_FOLDERS) != 0)
				foreach (int csidl in VirtualFolders)
					children.Add(new Item { Type = Virtual, Data = new[] { (byte)csidl } });
			if (items.Count > 0 && items[items.Count - 1].Type == Virtual && items[items.Count - 1].Data[0] == Drives)
				children.Add(NewItem(Root, "/"));
			else if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
			{
				try
				{
					if ((flags & SHCONTF_FOLDERS) != 0)
						foreach (string dir in Directory.GetDirectories(path))
							children.Add(NewItem(Folder, System.IO.Path.GetFileName(dir)));
					if ((flags & SHCONTF_NONFOLDERS) != 0)
						foreach (string file in Directory.GetFiles(path))
							children.Add(NewItem(File, System.IO.Path.GetFileName(file)));
				}
				catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
				{
				}
			}
			var result = new List<IntPtr>();
			foreach (var child in children)
				if ((flags & SHCONTF_INCLUDEHIDDEN) != 0 || !child.Name.StartsWith(".", StringComparison.Ordinal))
					result.Add(Write(new[] { child }));
			return result;
		}

		/// <summary>IShellFolder.GetAttributesOf for one child of a folder (SFGAO bits).</summary>
		public static int GetAttributesOf(IntPtr folder, IntPtr child)
		{
			var items = Join(folder, child);
			if (items.Count == 0)
				return SFGAO_FOLDER | SFGAO_FILESYSANCESTOR | SFGAO_HASSUBFOLDER;
			Item last = items[items.Count - 1];
			if (last.Type == Virtual)
				return SFGAO_FOLDER | SFGAO_HASSUBFOLDER | (last.Data[0] == Drives ? SFGAO_FILESYSANCESTOR : 0);
			string path = PathOf(items);
			int hidden = last.Name.StartsWith(".", StringComparison.Ordinal) ? SFGAO_HIDDEN : 0;
			if (Directory.Exists(path))
				return SFGAO_FOLDER | SFGAO_FILESYSTEM | SFGAO_FILESYSANCESTOR | SFGAO_HASSUBFOLDER | hidden;
			return SFGAO_FILESYSTEM | SFGAO_STREAM | hidden;
		}

		/// <summary>IShellFolder.GetDisplayNameOf (SHGDN flags): the full path when parsing names outside the folder are asked for, else the item's name.</summary>
		public static string GetDisplayNameOf(IntPtr folder, IntPtr child, int flags)
		{
			var items = Join(folder, child);
			bool fullPath = (flags & SHGDN_FORPARSING) != 0 && (flags & SHGDN_INFOLDER) == 0;
			if (items.Count == 0)
				return fullPath ? DesktopDirectory : "Desktop";
			Item last = items[items.Count - 1];
			return fullPath && last.Type != Virtual ? PathOf(items) : last.Name;
		}

		/// <summary>IShellFolder.GetDetailsOf: Name, Size, Type and Date modified; a zero child gives the column titles.</summary>
		public static string GetDetailsOf(IntPtr folder, IntPtr child, int column)
		{
			if (column < 0 || column > 3)
				return null;
			if (child == IntPtr.Zero)
				return new[] { "Name", "Size", "Type", "Date modified" }[column];
			var items = Join(folder, child);
			string path = PathOf(items);
			var info = new FileInfo(path);
			bool isFile = path.Length > 0 && info.Exists;
			switch (column)
			{
				case 0: return GetDisplayNameOf(folder, child, 0);
				case 1: return isFile ? ((info.Length + 1023) / 1024) + " KB" : string.Empty;
				case 2: return isFile ? (info.Extension.TrimStart('.').ToUpperInvariant() + " File").Trim() : "Folder";
				default: return path.Length > 0 && (isFile || Directory.Exists(path)) ? System.IO.File.GetLastWriteTime(path).ToString("g") : string.Empty;
			}
		}

		/// <summary>IShellFolder.CompareIDs by name: virtual folders first, then folders, then files; &lt;0, 0 or &gt;0.</summary>
		public static int CompareIDs(IntPtr pidl1, IntPtr pidl2)
		{
			List<Item> a = Read(pidl1), b = Read(pidl2);
			for (int i = 0; i < Math.Min(a.Count, b.Count); i++)
			{
				int result = Rank(a[i]).CompareTo(Rank(b[i]));
				if (result == 0)
					result = string.Compare(a[i].Name, b[i].Name, StringComparison.OrdinalIgnoreCase);
				if (result == 0)
					result = string.CompareOrdinal(a[i].Name, b[i].Name);
				if (result != 0)
					return Math.Sign(result);
			}
			return a.Count.CompareTo(b.Count);
		}

		static int Rank(Item item)
		{
			return item.Type == Virtual ? Array.IndexOf(VirtualFolders, (int)item.Data[0]) : item.Type;
		}
	}
}
