/*
 * Routes the shell, shlwapi, kernel32 and mpr calls that the controls make. On Win32NT each method
 * calls the P/Invoke declaration in Native. Elsewhere it calls the managed classes of the
 * WindowsShell namespace (ShellNamespace, ChangeNotify, AutoComplete, Shell). Off Windows the
 * desktop folder is a StandInFolder over the desktop ID list. That folder answers IShellFolder and
 * IShellDetails calls by passing its own ID list handle and the child's relative ID to
 * ShellNamespace, and it enumerates through StandInEnumIDList. In that case display names travel
 * as CoTaskMem strings, which StrRetToString reads and then frees.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using WindowsShell;

namespace Cysaren.Shell.FileSystemNative
{
	/// <summary>
	/// The shell functions the controls call: shell32, shlwapi and mpr on Windows; where shell32 is not
	/// there (Mono on Linux) they hand on to the shell stand-in (stubs/WindowsShell).
	/// </summary>
	internal static class NativeMethods
	{
		/// <summary>shell32 is loaded on Windows only.</summary>
		private static readonly bool HasShell32 = Environment.OSVersion.Platform == PlatformID.Win32NT;
		/// <summary>
		/// GetDesktopFolder fills this on first use, and every later caller shares it.
		/// </summary>
		private static IShellFolder desktopFolder;

		/// <summary>
		/// Follows the HRESULT convention: any non-negative value, such as 0 or 1, is success, and
		/// a value with the high bit set is negative as an int and counts as failure.
		/// </summary>
		internal static bool Succeeded(int p_Result)
		{
			return p_Result >= 0;
		}

		/// <summary>The desktop folder, root of the shell namespace.</summary>
		internal static IShellFolder GetDesktopFolder()
		{
			if (desktopFolder == null)
			{
				// On Windows, ThrowExceptionForHR turns a failing HRESULT into an exception; on
				// success the marshalled COM folder is cached.
				if (HasShell32)
					Marshal.ThrowExceptionForHR(Native.SHGetDesktopFolder(out desktopFolder));
				else
					desktopFolder = new StandInFolder(new ItemIdList(ShellFolder.Desktop));
			}
			return desktopFolder;
		}

		internal static int SHGetSpecialFolderLocation(IntPtr p_Owner, ShellFolder p_Folder, out IntPtr p_IdList)
		{
			if (HasShell32)
				return Native.SHGetSpecialFolderLocation(p_Owner, p_Folder, out p_IdList);
			// The owner window is not used off Windows, and the folder enum is passed as its int
			// value.
			return ShellNamespace.SHGetSpecialFolderLocation((int)p_Folder, out p_IdList);
		}

		internal static bool SHGetPathFromIDListEx(IntPtr p_IdList, StringBuilder p_Path, int p_Length, GPFIDL_FLAGS p_Options)
		{
			if (HasShell32)
				return Native.SHGetPathFromIDListEx(p_IdList, p_Path, p_Length, p_Options);
			// Off Windows the buffer length and the options are dropped, so this becomes the same
			// lookup as SHGetPathFromIDList.
			return ShellNamespace.SHGetPathFromIDList(p_IdList, p_Path);
		}

		internal static bool SHGetPathFromIDList(IntPtr p_IdList, StringBuilder p_Path)
		{
			if (HasShell32)
				return Native.SHGetPathFromIDList(p_IdList, p_Path);
			return ShellNamespace.SHGetPathFromIDList(p_IdList, p_Path);
		}

		/// <summary>The long form of a path; file systems without short names keep the path as it is.</summary>
		internal static uint GetLongPathName(string p_ShortPath, StringBuilder p_LongPath, uint p_Length)
		{
			if (HasShell32)
				return Native.GetLongPathName(p_ShortPath, p_LongPath, p_Length);
			// Appends rather than replaces, so the caller's builder must be empty. The return
			// value is the length copied, as on Windows: "/home/a" gives 7.
			p_LongPath.Append(p_ShortPath);
			return (uint)p_ShortPath.Length;
		}

		internal static uint SHChangeNotifyRegister(IntPtr p_Window, NotifyRegisterFlags p_Sources, NotificationEvents p_Events, int p_Message, int p_Count, ref ShellNotifyRegistration p_Entry)
		{
			if (HasShell32)
				return Native.SHChangeNotifyRegister(p_Window, p_Sources, p_Events, p_Message, p_Count, ref p_Entry);
			// Off Windows only the event mask, the message and the entry's Pidl and Recursively
			// reach ChangeNotify. p_Sources and p_Count are not passed, so only the one entry
			// given is registered.
			return ChangeNotify.SHChangeNotifyRegister(p_Window, (int)p_Events, p_Message, p_Entry.Pidl, p_Entry.Recursively);
		}

		internal static bool SHChangeNotifyDeregister(uint p_Registration)
		{
			if (HasShell32)
				return Native.SHChangeNotifyDeregister(p_Registration);
			return ChangeNotify.SHChangeNotifyDeregister(p_Registration);
		}

		internal static void SHChangeNotify(NotificationEvents p_Event, SHCNF p_Flags, string p_Path, IntPtr p_Item2)
		{
			if (HasShell32)
				Native.SHChangeNotify(p_Event, p_Flags, p_Path, p_Item2);
			else
				ChangeNotify.SHChangeNotify((int)p_Event, p_Path);
		}

		/// <summary>Converts a display name returned by the shell (StrRetToBuf) and frees it.</summary>
		internal static string StrRetToString(ItemIdList p_IdList, ShellNameResult p_Name)
		{
			if (HasShell32)
			{
				// The buffer holds 260 characters, the Windows MAX_PATH, and StrRetToBuf writes at
				// most text.Capacity characters into it.
				var text = new StringBuilder(260);
				Native.StrRetToBuf(ref p_Name, p_IdList.GetHandle(), text, text.Capacity);
				return text.ToString();
			}
			// Off Windows, StandInFolder.GetDisplayNameOf allocated this string with
			// StringToCoTaskMemUni, so it is read and freed here. The same ShellNameResult must
			// therefore not be converted twice.
			string result = Marshal.PtrToStringUni(p_Name.pOleStr);
			Marshal.FreeCoTaskMem(p_Name.pOleStr);
			return result;
		}

		/// <summary>Turns the shell's file-system and URL autocompletion of a TextBox on or off (SHAutoComplete).</summary>
		internal static void EnableShellAutoComplete(TextBox p_TextBox, bool p_FileSystem, bool p_Url)
		{
			// the TextBox applies the mode again when its handle is created
			if (!p_TextBox.IsHandleCreated)
				return;
			// Flags combine as follows: file system only gives 0x1, URLs only gives 0x6, and both
			// give 0x7.
			const int SHACF_FILESYSTEM = 0x1, SHACF_URLALL = 0x6, SHACF_FORCE_OFF = unchecked((int)0xA0000000);
			int flags = (p_FileSystem ? SHACF_FILESYSTEM : 0) | (p_Url ? SHACF_URLALL : 0);
			// Zero would mean the default autocomplete mode, not "off", so turning both kinds off
			// has to send SHACF_FORCE_OFF explicitly.
			if (flags == 0)
				flags = SHACF_FORCE_OFF;
			if (HasShell32)
				Native.SHAutoComplete(p_TextBox.Handle, flags);
			else
				AutoComplete.SHAutoComplete(p_TextBox.Handle, flags);
		}

		/// <summary>Runs a verb (null: the default verb) of a file; a result of 32 or less is an error code.</summary>
		internal static IntPtr ShellExecute(IntPtr p_Owner, string p_Verb, string p_File, string p_Parameters, string p_Directory, int p_Show)
		{
			if (HasShell32)
				return Native.ShellExecute(p_Owner, p_Verb, p_File, p_Parameters, p_Directory, p_Show);
			return WindowsShell.Shell.ShellExecute(p_Owner, p_Verb, p_File, p_Parameters, p_Directory, p_Show);
		}

		/// <summary>The network name of a mapped drive (WNetGetConnection); 0 on success.</summary>
		internal static int WNetGetConnection(string p_LocalName, StringBuilder p_RemoteName, ref int p_Length)
		{
			if (HasShell32)
				return Native.WNetGetConnection(p_LocalName, p_RemoteName, ref p_Length);
			return WindowsShell.Shell.WNetGetConnection(p_LocalName, p_RemoteName, ref p_Length);
		}

		/// <summary>
		/// These DLLs are loaded only when one of these methods is first called, and the callers
		/// above reach them only when HasShell32 is true.
		/// </summary>
		private static class Native
		{
			[DllImport("shell32.dll")]
			internal static extern int SHGetDesktopFolder(out IShellFolder ppshf);
			[DllImport("shell32.dll")]
			internal static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, ShellFolder nFolder, out IntPtr ppidl);
			/// <summary>
			/// CharSet.Unicode marshals strings and StringBuilders as UTF-16 and binds to the W
			/// entry points, such as SHGetPathFromIDListW and ShellExecuteW.
			/// </summary>
			[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
			internal static extern bool SHGetPathFromIDListEx(IntPtr pidl, StringBuilder pszPath, int cchPath, GPFIDL_FLAGS uOpts);
			[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
			internal static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath);
			[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
			internal static extern uint GetLongPathName(string lpszShortPath, StringBuilder lpszLongPath, uint cchBuffer);
			[DllImport("shell32.dll")]
			internal static extern uint SHChangeNotifyRegister(IntPtr hwnd, NotifyRegisterFlags fSources, NotificationEvents fEvents, int wMsg, int cEntries, ref ShellNotifyRegistration pshcne);
			[DllImport("shell32.dll")]
			internal static extern bool SHChangeNotifyDeregister(uint ulID);
			[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
			internal static extern void SHChangeNotify(NotificationEvents wEventId, SHCNF uFlags, string dwItem1, IntPtr dwItem2);
			[DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
			internal static extern int StrRetToBuf(ref ShellNameResult pstr, IntPtr pidl, StringBuilder pszBuf, int cchBuf);
			[DllImport("shlwapi.dll")]
			internal static extern int SHAutoComplete(IntPtr hwndEdit, int dwFlags);
			[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
			internal static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
			[DllImport("mpr.dll", CharSet = CharSet.Unicode)]
			internal static extern int WNetGetConnection(string lpLocalName, StringBuilder lpRemoteName, ref int lpnLength);
		}

		/// <summary>A folder of the shell stand-in seen through IShellFolder and IShellDetails.</summary>
		private sealed class StandInFolder : IShellFolder, IShellDetails
		{
			/// <summary>
			/// BindToStorage, CreateViewObject, GetUIObjectOf, SetNameOf and ColumnClick return
			/// this, with any out value set to null or zero.
			/// </summary>
			private const int E_NOTIMPL = unchecked((int)0x80004001);
			/// <summary>
			/// The folder's absolute ID list. Every call passes its handle so that ShellNamespace
			/// can resolve the child IDs it is given relative to this folder.
			/// </summary>
			private readonly ItemIdList m_IdList;

			internal StandInFolder(ItemIdList p_IdList)
			{
				m_IdList = p_IdList;
			}

			public int ParseDisplayName(IntPtr hwnd, IntPtr pbc, string pszDisplayName, out int pchEaten, out IntPtr ppidl, ref int pdwAttributes)
			{
				// The whole name is reported as consumed, and pdwAttributes is returned unchanged.
				pchEaten = pszDisplayName == null ? 0 : pszDisplayName.Length;
				return ShellNamespace.ParseDisplayName(pszDisplayName, out ppidl);
			}

			public int EnumObjects(IntPtr hwnd, FolderEnumFlags grfFlags, out IEnumIDList ppenumIDList)
			{
				// ShellNamespace returns the children as a list when the call is made, and the
				// enumerator walks that list.
				ppenumIDList = new StandInEnumIDList(ShellNamespace.EnumObjects(m_IdList.GetHandle(), (int)grfFlags));
				return 0;
			}

			public int BindToObject(IntPtr pidl, IntPtr pbc, Guid riid, out IShellFolder ppv)
			{
				// The child's absolute list is this folder's list joined with the relative ID.
				// riid is ignored, and the result is always a StandInFolder with a return of 0.
				ppv = new StandInFolder(m_IdList.ConcatRelativeIdList(pidl));
				return 0;
			}

			public int BindToStorage(IntPtr pidl, IntPtr pbc, ref Guid riid, out object ppv)
			{
				ppv = null;
				return E_NOTIMPL;
			}

			public short CompareIDs(int lParam, IntPtr pidl1, IntPtr pidl2)
			{
				// The ShellNamespace result is narrowed to 16 bits to fit the short return type,
				// and lParam (the sort column and flags) is not passed on.
				return (short)ShellNamespace.CompareIDs(pidl1, pidl2);
			}

			public int CreateViewObject(IntPtr hwndOwner, ref Guid riid, out object ppv)
			{
				ppv = null;
				return E_NOTIMPL;
			}

			public int GetAttributesOf(int cidl, ref IntPtr apidl, ref SFGAOF rgfInOut)
			{
				// The requested bits are ANDed with those ShellNamespace reports for the first
				// item only; cidl is not used. Example: asking for FOLDER|FILESYSTEM on a plain
				// folder leaves FOLDER.
				rgfInOut &= (SFGAOF)ShellNamespace.GetAttributesOf(m_IdList.GetHandle(), apidl);
				return 0;
			}

			public int GetUIObjectOf(IntPtr hwndOwner, int cidl, IntPtr[] apidl, ref Guid riid, int rgfReserved, out object ppv)
			{
				ppv = null;
				return E_NOTIMPL;
			}

			public int GetDisplayNameOf(IntPtr pidl, SIGDN uFlags, out ShellNameResult pName)
			{
				// The name is placed in CoTaskMem memory, which StrRetToString frees afterwards.
				pName = new ShellNameResult { pOleStr = Marshal.StringToCoTaskMemUni(ShellNamespace.GetDisplayNameOf(m_IdList.GetHandle(), pidl, (int)uFlags)) };
				return 0;
			}

			public int SetNameOf(IntPtr hwnd, IntPtr pidl, string pszName, SIGDN uFlags, out IntPtr ppidlOut)
			{
				ppidlOut = IntPtr.Zero;
				return E_NOTIMPL;
			}

			public int GetDetailsOf(IntPtr pidl, uint iColumn, ref ColumnDetails sd)
			{
				string text = ShellNamespace.GetDetailsOf(m_IdList.GetHandle(), pidl, (int)iColumn);
				// sd is reset before the null check, so a failing column never leaves a stale
				// string pointer in it.
				sd = new ColumnDetails();
				if (text == null)
					return ShellNamespace.E_FAIL;
				// This memory belongs to the caller once the method returns 0.
				sd.str.pOleStr = Marshal.StringToCoTaskMemUni(text);
				return 0;
			}

			public int ColumnClick(uint col)
			{
				return E_NOTIMPL;
			}
		}

		/// <summary>The children of a stand-in folder seen through IEnumIDList.</summary>
		private sealed class StandInEnumIDList : IEnumIDList
		{
			private readonly List<IntPtr> m_Children;
			/// <summary>
			/// Position of the next child to hand out; it only moves forward.
			/// </summary>
			private int m_Index;

			internal StandInEnumIDList(List<IntPtr> p_Children)
			{
				m_Children = p_Children;
			}

			public int Next(int celt, out IntPtr rgelt, out int pceltFetched)
			{
				// Hands out at most one ID per call, whatever celt asks for, and the IntPtr is the
				// same value held in the list. It returns 0 (S_OK) while items remain, then 1
				// (S_FALSE) with IntPtr.Zero. With two children, three calls return 0, 0 and 1.
				pceltFetched = m_Index < m_Children.Count ? 1 : 0;
				rgelt = pceltFetched == 1 ? m_Children[m_Index++] : IntPtr.Zero;
				return pceltFetched == 1 ? 0 : 1;
			}
		}
	}
}
