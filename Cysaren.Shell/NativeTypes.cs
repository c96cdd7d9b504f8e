using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Cysaren.Shell
{
	/// <summary>SHCNF: what the items of a change notice (SHChangeNotify) are.</summary>
	internal enum SHCNF
	{
		/// <summary>The items are Unicode paths.</summary>
		SHCNF_PATHW = 0x5
	}

	/// <summary>GPFIDL_FLAGS: the kind of path SHGetPathFromIDListEx gives.</summary>
	internal enum GPFIDL_FLAGS
	{
		/// <summary>A normal Win32 path.</summary>
		GPFIDL_DEFAULT = 0
	}

	/// <summary>The kind of display name IShellFolder.GetDisplayNameOf gives; the low word is the SHGDN flags the folder reads.</summary>
	internal enum SIGDN
	{
		SIGDN_NORMALDISPLAY = 0,
		SIGDN_PARENTRELATIVEPARSING = unchecked((int)0x80018001),
		SIGDN_DESKTOPABSOLUTEEDITING = unchecked((int)0x8004c000)
	}

	/// <summary>STRRET: a display name returned by the shell (uType 0: pOleStr, a COM task memory string).</summary>
	[StructLayout(LayoutKind.Sequential, Size = 272)]
	internal struct ShellNameResult
	{
		public uint uType;
		public IntPtr pOleStr;
	}

	/// <summary>SHCONTF: which objects a folder enumerates.</summary>
	[Flags]
	internal enum FolderEnumFlags
	{
		Folders = 0x20,
		NonFolders = 0x40,
		IncludeHidden = 0x80
	}

	/// <summary>Enumerates the child item id lists of a folder.</summary>
	[ComImport, Guid("000214F2-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IEnumIDList
	{
		/// <summary>Gives the next child (the caller frees it); returns 1 (S_FALSE) at the end.</summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int Next(int celt, out IntPtr rgelt, out int pceltFetched);
	}

	/// <summary>SHELLDETAILS: one column value or title.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ColumnDetails
	{
		public int fmt;
		public int cxChar;
		public ShellNameResult str;
	}

	/// <summary>SHCOLSTATE flags of a column.</summary>
	[Flags]
	internal enum ColumnFlags { }

	/// <summary>PROPERTYKEY that names a column.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct SHCOLUMNID
	{
		public Guid fmtid;
		public int pid;
	}

	/// <summary>LIBRARYFOLDERFILTER.</summary>
	internal enum LibraryFolderFilter { }

	/// <summary>DEFAULTSAVEFOLDERTYPE.</summary>
	internal enum SaveFolderType { }

	/// <summary>LIBRARYOPTIONFLAGS.</summary>
	[Flags]
	internal enum LibraryOptions { }

	/// <summary>LIBRARYSAVEFLAGS.</summary>
	internal enum LibrarySaveFlags { }

	/// <summary>WTS_ALPHATYPE.</summary>
	internal enum ThumbnailAlphaType { }

	/// <summary>SHCNRF: the sources of change notices a window registers for.</summary>
	[Flags]
	internal enum NotifyRegisterFlags
	{
		/// <summary>SHCNRF_InterruptLevel: notices of the file system.</summary>
		InterruptLevel = 0x1,
		/// <summary>SHCNRF_ShellLevel: notices of the shell.</summary>
		ShellLevel = 0x2,
		/// <summary>SHCNRF_RecursiveInterrupt: file-system notices of the whole sub tree.</summary>
		RecursiveInterrupt = 0x1000
	}

	/// <summary>SHChangeNotifyEntry: the item id list to watch, and whether its sub tree is watched.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ShellNotifyRegistration
	{
		public IntPtr Pidl;
		public bool Recursively;
	}
}
