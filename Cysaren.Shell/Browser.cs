using System;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32;
using Cysaren.Shell.FileSystemNative;

namespace Cysaren.Shell
{
	/// <summary>
	/// Walks the objects of a shell folder (<see cref="Next"/>) and gives the current object's id list,
	/// name and attributes; opens an object with a verb of its context menu.
	/// </summary>
	public class ShellBrowser : IDisposable
	{
		private static readonly Guid IID_IShellFolder = typeof(IShellFolder).GUID;

		private ItemIdList m_FolderIdList;
		private IShellFolder m_Folder;
		private IEnumIDList m_Enum;
		// the current object: absolute, its parent folder (null for the desktop) and relative to it
		private ItemIdList m_Current;
		private IShellFolder m_CurrentParent;
		private ItemIdList m_CurrentChild;

		/// <summary>Creates a ShellBrowser on the desktop.</summary>
		public ShellBrowser()
		{
			SpecialFolder = ShellFolder.Desktop;
		}

		/// <summary>Creates a ShellBrowser whose current object is the given file or folder.</summary>
		public ShellBrowser(string p_ObjectName)
			: this()
		{
			ObjectName = p_ObjectName;
		}

		/// <summary>If true, <see cref="Next"/> skips objects that are not in the file system and hold none.</summary>
		public bool FileSystemOnly { get; set; }

		/// <summary>The special folder being browsed.</summary>
		public ShellFolder SpecialFolder
		{
			get { return m_FolderIdList.SpecialFolder; }
			set { FolderIdList = new ItemIdList(value); }
		}

		/// <summary>The path of the folder being browsed; DirectoryNotFoundException if it does not exist.</summary>
		public string Folder
		{
			get { return m_FolderIdList.Path; }
			set
			{
				var idList = new ItemIdList(value);
				if (idList.IsInvalid)
					throw new DirectoryNotFoundException(value);
				FolderIdList = idList;
			}
		}

		/// <summary>The folder being browsed; setting it starts the enumeration anew.</summary>
		public ItemIdList FolderIdList
		{
			get { return m_FolderIdList; }
			set
			{
				m_Folder = BindToFolder(value);
				m_FolderIdList = value;
				m_Enum = null;
				SetCurrent(null, null, null);
			}
		}

		/// <summary>The name of the current object in its folder; set a path (or a name in <see cref="Folder"/>) to make it current.</summary>
		public string ObjectName
		{
			get { return GetName(SIGDN.SIGDN_PARENTRELATIVEPARSING); }
			set
			{
				var idList = new ItemIdList(Path.Combine(Folder, value));
				if (idList.IsInvalid)
					throw new FileNotFoundException(null, value);
				AbsoluteItemIdList = idList;
			}
		}

		/// <summary>The absolute id list of the current object.</summary>
		public ItemIdList AbsoluteItemIdList
		{
			get { return m_Current; }
			set
			{
				if (value.Count == 0)
					SetCurrent(value, null, value);
				else
					SetCurrent(value, BindToFolder(value.GetPart(0, value.Count - 1)), value.LastPart());
			}
		}

		/// <summary>True if the current object is a folder.</summary>
		public bool IsFolder
		{
			get { return (Attributes & SFGAOF.SFGAO_FOLDER) != 0; }
		}

		/// <summary>The attributes of the current object.</summary>
		internal SFGAOF Attributes
		{
			get { return GetAttributes(m_CurrentParent, m_CurrentChild); }
		}

		/// <summary>The special folder that the current object is, else Unknown.</summary>
		public ShellFolder SpecialObject
		{
			get { return m_Current == null ? ShellFolder.Unknown : m_Current.SpecialFolder; }
		}

		/// <summary>Moves to the next object of the folder; false at the end.</summary>
		public bool Next()
		{
			if (m_Enum == null && m_Folder.EnumObjects(IntPtr.Zero, FolderEnumFlags.Folders | FolderEnumFlags.NonFolders, out m_Enum) != 0)
				m_Enum = null;
			IntPtr child;
			int fetched;
			while (m_Enum != null && m_Enum.Next(1, out child, out fetched) == 0 && fetched == 1)
			{
				SetCurrent(m_FolderIdList.ConcatRelativeIdList(child), m_Folder, new ItemIdList(child));
				if (!FileSystemOnly || (GetAttributes(m_Folder, m_CurrentChild) & (SFGAOF.SFGAO_FILESYSTEM | SFGAOF.SFGAO_FILESYSANCESTOR)) != 0)
					return true;
			}
			return false;
		}

		/// <summary>The display name of the current object.</summary>
		public string GetShellObjectName()
		{
			return GetName(SIGDN.SIGDN_NORMALDISPLAY);
		}

		/// <summary>A detail column (GetDetailsOf: the shell's folders' IShellFolder2, the stand-in's IShellDetails) of the current object: 1 Size, 2 Type, 3 Date modified.</summary>
		internal string GetDetails(int p_Column)
		{
			ColumnDetails details = new ColumnDetails();
			IShellFolder2 folder2 = m_CurrentParent as IShellFolder2;
			if (m_CurrentParent == null || !NativeMethods.Succeeded(folder2 != null ? folder2.GetDetailsOf(m_CurrentChild.GetHandle(), p_Column, out details)
				: ((IShellDetails)m_CurrentParent).GetDetailsOf(m_CurrentChild.GetHandle(), (uint)p_Column, ref details)))
				return string.Empty;
			return NativeMethods.StrRetToString(m_CurrentChild, details.str);
		}

		/// <summary>Runs a verb of the current object, the default verb (through its file association) for an empty verb.</summary>
		public void InvokeContextMenuCommand(string p_Verb)
		{
			string path = m_Current == null ? string.Empty : m_Current.Path;
			IntPtr result = NativeMethods.ShellExecute(IntPtr.Zero, string.IsNullOrEmpty(p_Verb) ? null : p_Verb, path, null,
				path.Length == 0 ? null : Path.GetDirectoryName(path), 1);
			if (result.ToInt64() <= 32)
				throw new Win32Exception((int)result.ToInt64());
		}

		/// <summary>True if the folder being browsed is a folder of the file system.</summary>
		public bool IsFileSystemFolder()
		{
			if (m_FolderIdList.Count == 0)
				return false;
			var parent = BindToFolder(m_FolderIdList.GetPart(0, m_FolderIdList.Count - 1));
			return (GetAttributes(parent, m_FolderIdList.LastPart()) & SFGAOF.SFGAO_FILESYSTEM) != 0;
		}

		/// <summary>True unless a policy of the shell (NoNetHood, NoEntireNetwork) forbids browsing the network.</summary>
		public bool IsNetworkBrowsingAllowed(bool p_DesignMode)
		{
			using (RegistryKey policies = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer"))
				return policies == null || (Convert.ToInt32(policies.GetValue("NoNetHood", 0)) == 0 && Convert.ToInt32(policies.GetValue("NoEntireNetwork", 0)) == 0);
		}

		/// <summary>True on Windows Vista and later.</summary>
		public static bool IsVistaOrLater
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6; }
		}

		/// <summary>The display name of the desktop.</summary>
		public static string GetDesktopName()
		{
			var desktop = new ItemIdList(ShellFolder.Desktop);
			ShellNameResult name;
			if (!NativeMethods.Succeeded(NativeMethods.GetDesktopFolder().GetDisplayNameOf(desktop.GetHandle(), SIGDN.SIGDN_NORMALDISPLAY, out name)))
				return string.Empty;
			return NativeMethods.StrRetToString(desktop, name);
		}

		public void Dispose()
		{
			m_Enum = null;
			m_Folder = null;
			SetCurrent(null, null, null);
		}

		private void SetCurrent(ItemIdList p_Absolute, IShellFolder p_Parent, ItemIdList p_Child)
		{
			m_Current = p_Absolute;
			m_CurrentParent = p_Parent;
			m_CurrentChild = p_Child;
		}

		private string GetName(SIGDN p_Style)
		{
			if (m_Current == null)
				return null;
			if (m_CurrentParent == null)
				return GetDesktopName();
			ShellNameResult name;
			if (!NativeMethods.Succeeded(m_CurrentParent.GetDisplayNameOf(m_CurrentChild.GetHandle(), p_Style, out name)))
				return string.Empty;
			return NativeMethods.StrRetToString(m_CurrentChild, name);
		}

		/// <summary>The attributes of a child of a folder; the desktop (no parent) is a folder.</summary>
		private static SFGAOF GetAttributes(IShellFolder p_Parent, ItemIdList p_Child)
		{
			if (p_Child == null)
				return 0;
			if (p_Parent == null)
				return SFGAOF.SFGAO_FOLDER;
			var attributes = SFGAOF.SFGAO_FOLDER | SFGAOF.SFGAO_FILESYSTEM | SFGAOF.SFGAO_FILESYSANCESTOR;
			IntPtr child = p_Child.GetHandle();
			p_Parent.GetAttributesOf(1, ref child, ref attributes);
			return attributes;
		}

		private static IShellFolder BindToFolder(ItemIdList p_IdList)
		{
			IShellFolder desktop = NativeMethods.GetDesktopFolder();
			if (p_IdList.Count == 0)
				return desktop;
			IShellFolder folder;
			System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(desktop.BindToObject(p_IdList.GetHandle(), IntPtr.Zero, IID_IShellFolder, out folder));
			return folder;
		}
	}
}
