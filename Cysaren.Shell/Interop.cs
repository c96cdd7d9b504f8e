/*
 * Declares the managed side of shell COM interop: interface layouts for folders, column details,
 * icon overlays, libraries, thumbnails and shell items, plus the attribute and change-notification
 * flag enums they pass around. Most methods carry PreserveSig, so they hand back the raw HRESULT
 * instead of throwing, and callers must test it. An IShellFolder turns display names into pidls,
 * enumerates children, binds to subfolders and passes pidls on to GetAttributesOf,
 * GetDisplayNameOf or GetUIObjectOf. IShellControl is the only plain managed contract here.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Cysaren.Shell
{
	/// <summary>
	/// ISupportInitializeNotification already extends ISupportInitialize, so implementers supply
	/// BeginInit, EndInit, IsInitialized and the Initialized event.
	/// </summary>
	public interface IShellControl : ISupportInitialize , ISupportInitializeNotification {

		void FullRefresh();
		void SmartRefresh();
		void FolderChanged(ItemIdList p_ItemIdList);
		void SelectedFileChange(ItemIdList p_ItemIdList);

		bool GoUp();
		ShellControlConnector ShellControlConnector { get; set; }

	}

	/// <summary>
	/// Interface for calling into Shell (SHxxxx) functions.
	/// </summary>
	[
	ComImport,
	Guid("000214E6-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
	]
	internal interface IShellFolder {
		/// <summary>
		/// COM interop maps declaration order to vtable slots after the three IUnknown ones, so
		/// reordering, inserting or removing a method here makes calls land on the wrong native
		/// function.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int ParseDisplayName(IntPtr hwnd, IntPtr pbc, [In, MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, out Int32 pchEaten, out IntPtr ppidl, ref Int32 pdwAttributes);
		/// <summary>
		/// A success code other than zero can arrive with a null enumerator when a folder has
		/// nothing to list, so test the out value as well as the HRESULT.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int EnumObjects(IntPtr hwnd, FolderEnumFlags grfFlags, out IEnumIDList ppenumIDList);
		/// <summary>
		/// LPStruct makes the by-value Guid travel as a pointer to a GUID, which is what the native
		/// riid parameter expects.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig), STAThread]
		int BindToObject(IntPtr pidl, IntPtr pbc, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IShellFolder ppv);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int BindToStorage(IntPtr pidl, IntPtr pbc, [In] ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out Object ppv);
		/// <summary>
		/// The comparison sits in the low word of the HRESULT as a signed short; an Int16 return
		/// keeps just that word, so 0x0000FFFF comes back as -1, meaning pidl1 sorts before pidl2.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		Int16 CompareIDs(Int32 lParam, IntPtr pidl1, IntPtr pidl2);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int CreateViewObject(IntPtr hwndOwner, ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out Object ppv);
		/// <summary>
		/// Passing a single pidl by ref gives the native side a one-element array, so cidl must be
		/// 1; on entry rgfInOut holds the SFGAOF bits asked for and on return only those that hold.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetAttributesOf(Int32 cidl, ref IntPtr apidl, ref SFGAOF rgfInOut);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetUIObjectOf(IntPtr hwndOwner, Int32 cidl, [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] IntPtr[] apidl, [In] ref Guid riid, Int32 rgfReserved, [MarshalAs(UnmanagedType.Interface)] out Object ppv);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDisplayNameOf(IntPtr pidl, SIGDN uFlags, out ShellNameResult pName);
		/// <summary>
		/// On success ppidlOut receives a new shell-allocated pidl for the renamed item, which the
		/// caller owns and must free.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetNameOf(IntPtr hwnd, IntPtr pidl, [In, MarshalAs(UnmanagedType.LPWStr)] string pszName, SIGDN uFlags, out IntPtr ppidlOut);
	} // IShellFolder

	/// <summary>
	/// Interface for calling into Shell (SHxxxx) functions.
	/// </summary>
	[
	ComImport,
	Guid("93F2F68C-1D1B-11D3-A30E-00C04F79ABD1"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
	]
	internal interface IShellFolder2 {
		/// <summary>
		/// .NET interface inheritance adds no vtable slots to a ComImport interface, so
		/// IShellFolder's ten methods are declared again first, in the same order, ahead of the
		/// IShellFolder2 additions.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int ParseDisplayName(IntPtr hwnd, IntPtr pbc, [In, MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, out UInt32 pchEaten, out IntPtr ppidl, ref UInt32 pdwAttributes);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int EnumObjects(UInt32 hwnd, FolderEnumFlags grfFlags, out IEnumIDList ppenumIDList);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int BindToObject(IntPtr pidl, IntPtr pbc, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IShellFolder ppv);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		UInt32 BindToStorage(IntPtr pidl, IntPtr pbc, [In] ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out Object ppv);
		/// <summary>
		/// This copy returns the full int, so callers cast to short to read the comparison; for
		/// example, 65535 becomes -1.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int CompareIDs(Int32 lParam, IntPtr pidl1, IntPtr pidl2);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		UInt32 CreateViewObject(IntPtr hwndOwner, [In] ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out Object ppv);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetAttributesOf(Int32 cidl, ref IntPtr apidl, ref SFGAOF rgfInOut);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetUIObjectOf(UInt32 hwndOwner, Int32 cidl, [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] IntPtr[] apidl, [In] ref Guid riid, UInt32 rgfReserved, [MarshalAs(UnmanagedType.Interface)] out Object ppv);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDisplayNameOf(IntPtr pidl, SIGDN uFlags, out ShellNameResult pName);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		UInt32 SetNameOf(IntPtr hwnd, IntPtr pidl, [In, MarshalAs(UnmanagedType.LPWStr)] string pszName, SIGDN uFlags, out IntPtr ppidlOut);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDefaultSearchGUID(ref Guid lpGUID);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int EnumSearches(IntPtr pEnum);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDefaultColumn(Int32 dwReserved, ref UInt32 pSort, ref UInt32 pDisplay);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDefaultColumnState(Int32 iColumn, out ColumnFlags pcsFlags);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDetailsEx(IntPtr pidl, ref SHCOLUMNID pscid, out object pv);
		/// <summary>
		/// A null pidl fills sd with the column heading rather than an item's value, and a failure
		/// HRESULT past the last column lets callers count columns by raising iColumn until the
		/// call fails.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDetailsOf(IntPtr pidl, Int32 iColumn, out ColumnDetails sd);
		/// <summary>
		/// The SHCOLUMNID returned for a column index is the key GetDetailsEx takes, which links
		/// the index-based and property-based ways of reading a detail.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int MapColumnToSCID(Int32 iColumn, out SHCOLUMNID pscid);

	} // IShellFolder2

	/// <summary>
	/// Interface for calling into Shell (SHxxxx) functions.
	/// </summary>
	[
	ComImport,
	Guid("000214EC-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
	]
	internal interface IShellDetails {
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDetailsOf(IntPtr pidl, UInt32 col, ref ColumnDetails info);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int ColumnClick(UInt32 col);
	} // IShellDetails

	/// <summary>
	/// Interface for calling into Shell (SHxxxx) functions.
	/// </summary>
	[
	ComImport,
	Guid("7D688A70-C613-11D0-999B-00C04FD655E1"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
	]
	internal interface IShellIconOverlay {
		/// <summary>
		/// GetOverlayIndex yields the overlay number, while GetOverlayIconIndex yields the icon's
		/// position in the system image list.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetOverlayIndex(IntPtr pidlItem, out Int32 pIndex);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetOverlayIconIndex(IntPtr pidlItem, out Int32 pIconIndex);
	} // IShellIconOverlay

	/// <summary>
	/// Holds notification enum messages.
	/// </summary>
	[Flags]
	public enum NotificationEvents {
			/// <summary>
			/// AssociationChange is the single member above 0x00040000 apart from the folder and
			/// drive flags, and all of them are distinct single bits that can be combined with a
			/// bitwise OR.
			/// </summary>
			AssociationChange = 0x08000000
			,
			AttributesChange = 0x800	,
			FileChange = 0x2000			,
			FileCreate = 0x2			,
			FileDelete = 0x4			,
			FileRename = 0x1			,
			DriveAdd = 0x100			,
			DriveRemove = 0x80			,
			ShellDriveAdd = 0x00010000	,
			DriveSpaceChange = 0x40000	,
			MediaInsert = 0x20			,
			MediaRemove = 0x40			,
			FolderCreate = 0x8			,
			FolderDelete = 0x10			,
			FolderRename = 0x00020000	,
			FolderUpdate = 0x1000		,
			NetShare = 0x200			,
			NetUnshare = 0x400			,
			ServerDisconnect = 0x4000	,
			ImageListChange = 0x00008000,
			/// <summary>
			/// 0x7FFFFFFF sets all 31 bits below the sign bit, so a bitwise AND with Unknown is
			/// nonzero for any other member of this enum.
			/// </summary>
			Unknown = 0x7FFFFFFF
	} // NotificationEvents

	/// <summary>
	/// An enumeration of flags for retrieving the attributes in the shell.
	/// </summary>
	[Flags]
	public enum SFGAOF {
		SFGAO_CANCOPY              = 0x00000001, // Objects can be copied (DROPEFFECT_COPY)
		SFGAO_CANMOVE              = 0x00000002, // Objects can be moved (DROPEFFECT_MOVE)
		SFGAO_CANLINK              = 0x00000004, // Objects can be linked (DROPEFFECT_LINK)
		SFGAO_STORAGE              = 0x00000008, // Objects are supports BindToObject(IID_IStorage)
		SFGAO_CANRENAME            = 0x00000010, // Objects can be renamed
		SFGAO_CANDELETE            = 0x00000020, // Objects can be deleted
		SFGAO_HASPROPSHEET         = 0x00000040, // Objects have property sheets
		SFGAO_DROPTARGET           = 0x00000100, // Objects are drop target
		/// <summary>
		/// 0x177 is the OR of CANCOPY, CANMOVE, CANLINK, CANRENAME, CANDELETE, HASPROPSHEET and
		/// DROPTARGET (1+2+4+0x10+0x20+0x40+0x100); STORAGE (0x8) falls outside it.
		/// </summary>
		SFGAO_CAPABILITYMASK       = 0x00000177, // This flag is a mask for the capability flags.
		SFGAO_ENCRYPTED            = 0x00002000, // Object is encrypted (use alt color)
		SFGAO_ISSLOW               = 0x00004000, // 'Slow' object
		SFGAO_GHOSTED              = 0x00008000, // Ghosted icon
		SFGAO_LINK                 = 0x00010000, // Shortcut (link)
		SFGAO_SHARE                = 0x00020000, // Shared
		SFGAO_READONLY             = 0x00040000, // Read-only
		SFGAO_HIDDEN               = 0x00080000, // Hidden object
		/// <summary>
		/// 0xFC000 covers ISSLOW, GHOSTED, LINK, SHARE, READONLY and HIDDEN (bits 14 to 19) but not
		/// ENCRYPTED at 0x2000.
		/// </summary>
		SFGAO_DISPLAYATTRMASK      = 0x000FC000, // This flag is a mask for the display attributes.
		SFGAO_FILESYSANCESTOR      = 0x10000000, // May contain children with SFGAO_FILESYSTEM
		SFGAO_FOLDER               = 0x20000000, // Support BindToObject(IID_IShellFolder)
		SFGAO_FILESYSTEM           = 0x40000000, // Is a win32 file system object (file/folder/root)
		/// <summary>
		/// The enum's underlying type is int, so the top bit needs an unchecked cast and this
		/// member's value is negative, int.MinValue.
		/// </summary>
		SFGAO_HASSUBFOLDER         = unchecked((int)0x80000000), // May contain children with SFGAO_FOLDER
		SFGAO_VALIDATE             = 0x01000000, // Invalidate cached information
		SFGAO_REMOVABLE            = 0x02000000, // Is this removeable media?
		SFGAO_COMPRESSED           = 0x04000000, // Object is compressed (use alt color)
		SFGAO_BROWSABLE            = 0x08000000, // Supports IShellFolder, but only implements CreateViewObject() (non-folder view)
		SFGAO_NONENUMERATED        = 0x00100000, // Is a non-enumerated object
		SFGAO_NEWCONTENT           = 0x00200000, // Should show bold in explorer tree
		SFGAO_CANMONIKER           = 0x00400000, // Defunct
		SFGAO_HASSTORAGE           = 0x00400000, // Defunct
		/// <summary>
		/// CANMONIKER, HASSTORAGE and STREAM share 0x00400000, so testing any one of them tests the
		/// same bit, and Enum.ToString can print any of the three names.
		/// </summary>
		SFGAO_STREAM               = 0x00400000, // Supports BindToObject(IID_IStream)
		SFGAO_STORAGEANCESTOR      = 0x00800000, // May contain children with SFGAO_STORAGE or SFGAO_STREAM
		/// <summary>
		/// 0x70C50008 is FILESYSTEM, FOLDER, FILESYSANCESTOR, STORAGEANCESTOR, STREAM, READONLY,
		/// LINK and STORAGE combined.
		/// </summary>
		SFGAO_STORAGECAPMASK       = 0x70C50008, // For determining storage capabilities, ie for open/save semantics
	} // SFGAOF

	[
	ComImport,
	Guid("11a66efa-382e-451a-9234-1e0e12ef3085"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
	]
	internal interface IShellLibrary : IUnknown {
		#region Implementation of IShellLibrary
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int LoadLibraryFromItem(IShellItemNative psiLibrary, uint grfMode);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int LoadLibraryFromKnownFolder(Guid kfidLibrary, int grfMode);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int AddFolder(IShellItemNative psiLocation);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int RemoveFolder(IShellItemNative psiLocation);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetFolders(LibraryFolderFilter FolderFilter, Guid riid, out Object ppv);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int ResolveFolder(IShellItemNative psiFolderToResolve, int timeout, Guid riid, out Object ppv);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDefaultSaveFolder(SaveFolderType dsft, Guid riid, out object ppv);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetDefaultSaveFolder(SaveFolderType dsft, IShellItemNative psi);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetOptions(out LibraryOptions plofOptions);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetOptions(LibraryOptions lofMask, LibraryOptions lofOptions);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetFolderType(out Guid pftid);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetFolderType(Guid ftid);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetIcon([MarshalAs(UnmanagedType.LPWStr)] out string icon);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SetIcon(string icon);

		/// <summary>
		/// Changes made through AddFolder, RemoveFolder or the Set methods are written to the
		/// library's stored file by Commit or by one of the Save methods.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int Commit();

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int Save(IShellItemNative psiFolderToSaveIn, string pszLibraryName, LibrarySaveFlags lsf, out IShellItemNative ppsiSavedTo);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int SaveInKnownFolder(Guid kfidToSaveIn, string pszLibraryName, LibrarySaveFlags lsf, out IShellItemNative ppsiSavedTo);
		#endregion
	} // IShellLibrary

	[
	ComImport,
	Guid("e357fccd-a995-4576-b01f-234630154e96"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
	]
	internal interface IThumbnailProvider {
		/// <summary>
		/// cx is the largest width or height wanted in pixels, and the returned HBITMAP belongs to
		/// the caller, who must delete it once done.
		/// </summary>
		[PreserveSig]
		int GetThumbnail(
			uint cx,
			out IntPtr phBmpThumbnail,
			[MarshalAs(UnmanagedType.U4)] out ThumbnailAlphaType wtsAlpha);
	} // IThumbnailProvider

	[
	ComImport,
	Guid("e35b4b2e-00da-4bc1-9f13-38bc11f5d417"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
	]
	internal interface IThumbnailHandlerFactory {
		/// <summary>
		/// pidlChild is relative to the folder that supplied this factory, and riid selects which
		/// handler interface comes back in ppv.
		/// </summary>
		[PreserveSig]
		int GetThumbnailHandler(
			IntPtr pidlChild,
			IntPtr iBindCtx,
			ref Guid riid,
			[MarshalAs(UnmanagedType.Interface)]
			out object ppv
			);
	} // IThumbnailHandlerFactory

	[
	ComImport,
	Guid("43826d1e-e718-42ee-bc55-a1e261c37bfe"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
	]
	internal interface IShellItemNative {
		[PreserveSig]
		int BindToHandler(
			IntPtr pbc,
			ref Guid bhid,
			ref Guid riid,
			[MarshalAs(UnmanagedType.Interface)]
			out Object ppv
			);

		[PreserveSig]
		void GetParent(out IShellItemNative ppsi);
		/// <summary>
		/// ppszName receives a COM-allocated Unicode string; read it with Marshal.PtrToStringUni
		/// and release it with Marshal.FreeCoTaskMem.
		/// </summary>
		[PreserveSig]
		void GetDisplayName(uint sigdnName, out IntPtr ppszName);
		[PreserveSig]
		void GetAttributes(uint sfgaoMask, out uint psfgaoAttribs);
		/// <summary>
		/// piOrder is zero when both items are the same, and hint chooses what the comparison looks
		/// at.
		/// </summary>
		[PreserveSig]
		void Compare(IShellItemNative psi, uint hint, out int piOrder);
	} // IShellItemNative

	[
	ComImport,
	Guid("00000000-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
	]
	internal interface IUnknown {
		/// <summary>
		/// The HRESULT of QueryInterface travels in the IntPtr return, and the requested interface
		/// pointer is written to pVoid.
		/// </summary>
		[PreserveSig]
		IntPtr QueryInterface(ref Guid riid, ref IntPtr pVoid);

		[PreserveSig]
		IntPtr AddRef();

		/// <summary>
		/// AddRef and Release return the object's new reference count, so each AddRef must be
		/// matched by one Release.
		/// </summary>
		[PreserveSig]
		IntPtr Release();
	} // IUnknown

} // namespace Cysaren.Shell
