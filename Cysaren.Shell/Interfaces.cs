using System;

namespace Cysaren.Shell
{
	
	/// <summary>
	/// Enumeration of known system folders.
	/// </summary>
	public enum ShellFolder {
		/// <summary>
		/// <code>ADMINTOOLS</code> (via SHGetSpecialFolderLocation): The file system directory that is used to store administrative tools for an individual user.
		/// </summary>
		AdminTools = 0x30,
		/// <summary>
		/// <code>ALTSTARTUP</code> (via CSIDL): non-localized startup folder.
		/// </summary>
		AltStartup = 0x1d,
		/// <summary>
		/// <code>APPDATA</code> (via SHGetSpecialFolderLocation): The file system directory that serves as a common repository for application-specific data. A typical path is C:\Documents and Settings\username\Application Data.
		/// </summary>
		AppData = 0x1a,
		/// <summary>
		/// <code>BITBUCKET</code> (only via CSIDL): The file system directory that contains file objects in the user's recycle bin.
		/// </summary>
		BitBucket = 0x0a,
		/// <summary>
		/// <code>CDBURN_AREA</code> (via SHGetSpecialFolderLocation): The file system directory acting as a staging area for files waiting to be written to a CD.
		/// </summary>
		CDBurnArea = 0x3B,
		/// <summary>
		/// <code>COMMON_ADMINTOOLS</code> (via SHGetSpecialFolderLocation): The file system directory containing administrative tools for all users of the computer.
		/// </summary>
		CommonAdminTools = 0x2f,
		/// <summary>
		/// <code>COMMON_ALTSTARTUP</code> (via CSIDL): non-localized common startup folder.
		/// </summary>
		CommonAltStartup = 0x1e,
		/// <summary>
		/// <code>COMMON_APPDATA</code> (via SHGetSpecialFolderLocation): The file system directory containing application data for all users. A typical path is C:\Documents and Settings\All Users\Application Data.
		/// </summary>
		CommonAppData = 0x23,
		/// <summary>
		/// <code>COMMON_DESKTOPDIRECTORY</code> (via SHGetSpecialFolderLocation): The file system directory that contains files and folders that appear on the desktop for all users. A typical path is C:\Documents and Settings\All Users\Desktop.
		/// </summary>
		CommonDesktopDirectory = 0x19,
		/// <summary>
		/// <code>COMMON_DOCUMENTS</code> (via SHGetSpecialFolderLocation): The file system directory that contains documents that are common to all users. A typical paths are C:\Documents and Settings\All Users\Documents (Windows XP and Windows 2000) and C:\Users\Public\Documents (Windows Vista).
		/// </summary>
		CommonDocuments = 0x2e,
		/// <summary>
		/// <code>COMMON_FAVORITES</code> (via CSIDL): The file system directory that serves as a common repository for favorite items common to all users.
		/// </summary>
		CommonFavorites = 0x1f,
		/// <summary>
		/// <code>COMMON_MUSIC</code> (via SHGetSpecialFolderLocation): The file system directory that serves as a repository for music files common to all users. A typical path is C:\Documents and Settings\All Users\Documents\My Music.
		/// </summary>
		CommonMusic = 0x35,
		/// <summary>
		/// <code>COMMON_OEM_LINKS</code> (via SHGetSpecialFolderLocation): A folder for links to OEM specified applications.
		/// </summary>
		CommonOEMLinks = 0x3A,
		/// <summary>
		/// <code>COMMON_PICTURES</code> (via SHGetSpecialFolderLocation): The file system directory that serves as a repository for image files common to all users. A typical path is C:\Documents and Settings\All Users\Documents\My Pictures.
		/// </summary>
		CommonPictures = 0x36,
		/// <summary>
		/// <code>COMMON_PROGRAMS</code> (via CSIDL): The file system directory that contains the directories for the common program groups that appear on the Start menu for all users. A typical path is C:\Documents and Settings\All Users\Start Menu\Programs.
		/// </summary>
		CommonPrograms = 0x17,
		/// <summary>
		/// <code>COMMON_STARTMENU</code> (via CSIDL): The file system directory that contains the programs and folders that appear on the Start menu for all users. A typical path is C:\Documents and Settings\All Users\Start Menu.
		/// </summary>
		CommonStartmenu = 0x16,
		/// <summary>
		/// <code>COMMON_STARTUP</code> (via CSIDL): The file system directory that contains the programs that appear in the Startup folder for all users. A typical path is C:\Documents and Settings\All Users\Start Menu\Programs\Startup.
		/// </summary>
		CommonStartup = 0x18,
		/// <summary>
		/// <code>COMMON_TEMPLATES</code> (via SHGetSpecialFolderLocation): The file system directory that contains the templates that are available to all users. A typical path is C:\Documents and Settings\All Users\Templates.
		/// </summary>
		CommonTemplates = 0x2d,
		/// <summary>
		/// <code>COMMON_VIDEO</code> (via SHGetSpecialFolderLocation): The file system directory that serves as a repository for video files common to all users. A typical path is C:\Documents and Settings\All Users\Documents\My Videos.
		/// </summary>
		CommonVideo = 0x37,
		/// <summary>
		/// <code>COMPUTERSNEARME</code> (via SHGetSpecialFolderLocation): A folder that displays computers that are physically near your computer.
		/// </summary>
		ComputersNearMe = 0x3D,
		/// <summary>
		/// <code>CONNECTIONS</code> (via SHGetSpecialFolderLocation): (Network Connections) A virtual folder that contains icons for network connections.
		/// </summary>
		Connections = 0x31,
		/// <summary>
		/// <code>CONTROLS</code> (via CSIDL): (Control Panel) A virtual folder that contains control panel items.
		/// </summary>
		Controls = 0x03,
		/// <summary>
		/// <code>COOKIES</code> (via SHGetSpecialFolderLocation): The file system directory that serves as a common repository for Internet cookies.
		/// </summary>
		Cookies = 0x21,
		/// <summary>
		/// <code>DESKTOP</code> (via CSIDL): Windows Desktop - virtual folder at the root of the namespace.
		/// </summary>
		Desktop = 0x00,
		/// <summary>
		/// <code>DESKTOPDIRECTORY</code> (via CSIDL): The file system directory used to physically store file objects on the desktop (not to be confused with the desktop folder itself).
		/// </summary>
		DesktopDirectory = 0x10,
		/// <summary>
		/// <code>DRIVES</code> (via CSIDL): (This PC) My Computer - virtual folder containing everything on the local computer: storage devices, printers and Control Panel.
		/// </summary>
		Drives = 0x11,
		/// <summary>
		/// <code>FAVORITES</code> (via CSIDL): The file system directory that serves as a common repository for the user's favorite items.
		/// </summary>
		Favorites = 0x06,
		/// <summary>
		/// <code>FONTS</code> (via SHGetSpecialFolderLocation): A virtual folder containing fonts. 
		/// </summary>
		Fonts = 0x14,
		/// <summary>
		/// <code>HISTORY</code> (via SHGetSpecialFolderLocation): The file system directory that serves as a common repository for Internet history items.
		/// </summary>
		History = 0x22,
		/// <summary>
		/// <code>INTERNET</code> (via CSIDL): A virtual folder representing the Internet.
		/// </summary>
		Internet = 0x01,
		/// <summary>
		/// <code>INTERNET_CACHE</code> (via SHGetSpecialFolderLocation): The file system directory that serves as a common repository for temporary Internet files.
		/// </summary>
		InternetCache = 0x20,
		/// <summary>
		/// <code>LOCAL_APPDATA</code> (via SHGetSpecialFolderLocation): The file system directory that serves as a data repository for local (nonroaming) applications.
		/// </summary>
		LocalAppData = 0x1c,
		/// <summary>
		/// <code>MYMUSIC</code> (via CSIDL): The file system directory that serves as a common repository for music files.
		/// </summary>
		MyMusic = 0x0d,
		/// <summary>
		/// <code>MYPICTURES</code> (via CSIDL): The file system directory that serves as a common repository for image files.
		/// </summary>
		MyPictures = 0x27,
		/// <summary>
		/// <code>MYVIDEO</code> (via CSIDL): The file system directory that serves as a common repository for video files.
		/// </summary>
		MyVideo = 0x0e,
		/// <summary>
		/// <code>NETHOOD</code> (via CSIDL): A file system directory that contains the link objects that may exist in the My Network Places virtual folder.
		/// </summary>
		Nethood = 0x13,
		/// <summary>
		/// <code>NETWORK</code> (via CSIDL): A virtual folder representing Network Neighborhood, the root of the network namespace hierarchy.
		/// </summary>
		Network = 0x12,
		/// <summary>
		/// <code>PERSONAL</code> (via CSIDL): The virtual folder representing the My Documents desktop item. 
		/// </summary>
		Personal = 0x05,
		/// <summary>
		/// <code>PRINTERS</code> (via SHGetSpecialFolderLocation): The virtual folder containing installed printers.
		/// </summary>
		Printers = 0x04,
		/// <summary>
		/// <code>PRINTHOOD</code> (via CSIDL): A file system directory that contains the link objects that may exist in the Printers virtual folder.
		/// </summary>
		Printhood = 0x1b,
		/// <summary>
		/// <code>PROFILE</code> (via SHGetSpecialFolderLocation): The user's profile folder.
		/// </summary>
		Profile = 0x28,
		/// <summary>
		/// <code>PROGRAM_FILES</code> (via SHGetSpecialFolderLocation): The Program Files folder. A typical path is C:\Program Files.
		/// </summary>
		ProgramFiles = 0x26,
		/// <summary>
		/// <code>PROGRAM_FILES_COMMON</code> (via SHGetSpecialFolderLocation): A folder for components that are shared across applications. A typical path is C:\Program Files\Common.
		/// </summary>
		ProgramFilesCommon = 0x2b,
		/// <summary>
		/// <code>PROGRAM_FILES_COMMONX86</code> (via SHGetSpecialFolderLocation): Program Files (x86) folder for common files that are shared across x86-specific installs on a x64 os.
		/// </summary>
		ProgramFilesCommonX86 = 0x2C,
		/// <summary>
		/// <code>Program_FILESX86</code> (via SHGetSpecialFolderLocation): Program Files (x86) folder on an x64 os.
		/// </summary>
		ProgramFilesX86 = 0x2a,
		/// <summary>
		/// <code>PROGRAMS</code> (via CSIDL): The file system directory that contains the user's program groups (which are themselves file system directories).
		/// </summary>
		Programs = 0x02,
		/// <summary>
		/// <code>RECENT</code> (via CSIDL): The file system directory that contains shortcuts to the user's most recently used documents.
		/// </summary>
		Recent = 0x08,
		/// <summary>
		/// <code>RESOURCES</code> (via SHGetSpecialFolderLocation): The file system directory that contains resource data.
		/// </summary>
		Resources = 0x38,
		/// <summary>
		/// <code>RESOURCES_LOCALIZED</code> (via SHGetSpecialFolderLocation): The file system directory that contains localized resource data.
		/// </summary>
		ResourcesLocalized = 0x39,
		/// <summary>
		/// <code>SENDTO</code> (via CSIDL): The file system directory that contains Send To menu items.
		/// </summary>
		SendTo = 0x09,
		/// <summary>
		/// <code>STARTMENU</code> (via CSIDL): The file system directory containing Start menu items.
		/// </summary>
		Startmenu = 0x0b,
		/// <summary>
		/// <code>STARTUP</code> (via CSIDL): The file system directory that corresponds to the user's Startup program group.
		/// </summary>
		Startup = 0x07,
		/// <summary>
		/// <code>SYSTEM</code> (via CSIDL): The Windows System folder.
		/// </summary>
		System = 0x25,
		/// <summary>
		/// <code>SYSTEMX86</code> (via SHGetSpecialFolderLocation): x86 system folder on an x64 os.
		/// </summary>
		SystemX86 = 0x29,
		/// <summary>
		/// <code>TEMPLATES</code> (via CSIDL): The file system directory that serves as a common repository for document templates.
		/// </summary>
		Templates = 0x15,
		/// <summary>
		/// <code>WINDOWS</code> (via CSIDL): The Windows directory or SYSROOT. This corresponds to the %windir% or %SYSTEMROOT% environment variables.
		/// </summary>
		Windows = 0x24,
		/// <summary>
		/// Unknown Shell Folder.
		/// </summary>
		Unknown = 0xffff
	}


	/// <summary>
	/// A list of shell operations.
	/// </summary>
	[Flags]
	public enum ShellOperation {
		/// <summary>
		/// Each member is a single bit so operations can be combined; Move takes the value 2
		/// implicitly from following Copy = 1, which keeps it a distinct bit.
		/// </summary>
		Copy = 1,
		Move,
		/// <summary>
		/// Values from here on are set explicitly as powers of two, so a new member needs the next
		/// free bit (1024) rather than an implicit increment, or it would overlap an existing flag.
		/// </summary>
		Drag = 4,
		Drop = 8,
		Cut = 16,
		Paste = 32,
		Delete = 64,
		Remove = 128,
		Add = 256,
		/// <summary>
		/// Rename is the highest bit in use; a test such as (op &amp; ShellOperation.Rename) != 0
		/// depends on no other member sharing this bit.
		/// </summary>
		Rename = 512
	} // ShellOperation

	/// <summary>
	/// The image size to return from the System Image List.
	/// </summary>
	public enum SystemImageListSize {
		/// <summary>
		/// The numbers are passed as the index of a system image list, so they must stay in this
		/// order and keep these exact values rather than being renumbered.
		/// </summary>
		LargeIcons = 0x0,
		SmallIcons = 0x1,
		/// <summary>
		/// OverlayIcons sits between the small and extra large sizes in numbering, so code that
		/// treats the values as growing sizes has to skip it.
		/// </summary>
		OverlayIcons = 0x2,
		ExtraLargeIcons = 0x3,
		JumboIcons = 0x4
	} // SystemImageListSize

	/// <summary>
	/// Members take implicit values starting at Details = 0, so inserting a member in the middle
	/// shifts every later value and changes any stored or persisted view state.
	/// </summary>
	public enum ViewState {
		Details,
		LargeIcons,
		SmallIcons,
		List,
		Tile,
		ExtraLargeIcons,
		Thumbnails
	}

	/// <summary>
	/// A shell item is identified by its full path; Rename and CreateFolder report success as a
	/// bool instead of throwing.
	/// </summary>
	public interface IShellItem {
		string FullPath { get; }

		bool Rename(string p_NewName);
		bool CreateFolder(string p_NewFolder);

		/// <summary>
		/// Cut marks an item as taken by a cut operation, so a view can draw it dimmed until it is
		/// pasted.
		/// </summary>
		bool Cut { get; set; }

		/// <summary>
		/// OverlayImage holds an index into the overlay image list, not an image object.
		/// </summary>
		int OverlayImage { get; set; }

	} // IShellItem

	/// <summary>
	/// A unit of background work: HandleWorkItem does the work, then WorkDone is raised; Terminate
	/// stops it early and raises Terminated.
	/// </summary>
	public interface IWorkItem {
		void HandleWorkItem();
		void Terminate();
		event EventHandler WorkDone;
		event EventHandler Terminated;

		/// <summary>
		/// Result carries whatever HandleWorkItem produced, typed as Object so one queue can hold
		/// items of different kinds.
		/// </summary>
		Object Result { get; set; }

		/// <summary>
		/// Tag is read-only and lets a caller tell which request a finished item answers.
		/// </summary>
		int Tag { get; }

		/// <summary>
		/// When this is false, the item should run to completion even after it exceeds the time
		/// limit.
		/// </summary>
		bool AllowAbortUponExceedingTimeLimit { get; }

	} // IWorkItem
	} // namespace Cysaren.Shell
