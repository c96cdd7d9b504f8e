#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using Cysaren.Language;

#endregion

namespace Cysaren.Shell
{
	/// <summary>
	/// The ItemIdList class encapsulates the unmanaged IDLIST structure and provides
	/// easy access to the list's functionalities.
	/// </summary>
	public class ItemIdList : ItemIdListBase, IComparable<ItemIdList>
	{
		#region Construction

		public ItemIdList()
			: base(IntPtr.Zero) { }

		internal ItemIdList(IntPtr aWin32Ptr)
			: base(aWin32Ptr) { }

		public ItemIdList(ItemIdList sourceItemIdList)
			: base(IntPtr.Zero)
		{
			if (sourceItemIdList == null)
			{
				return;
			}
			SetHandle(CopyItemIdList(sourceItemIdList.GetHandle()));
		}

		public ItemIdList(Environment.SpecialFolder aSpecialFolder)
			: base(IntPtr.Zero)
		{
			Path = Environment.GetFolderPath(aSpecialFolder);
		}

		public ItemIdList(ShellFolder aSpecialFolder)
			: base(IntPtr.Zero)
		{
			IntPtr result;
			if (aSpecialFolder == ShellFolder.Desktop)
			{
				result = Marshal.AllocCoTaskMem(2);
				Marshal.WriteInt16(result, 0);
			}
			else
			{
				Marshal.ThrowExceptionForHR(FileSystemNative.NativeMethods.SHGetSpecialFolderLocation(IntPtr.Zero, aSpecialFolder, out result));
			}
			SetHandle(result);
			mSpecialFolder = aSpecialFolder;
		}

		public ItemIdList(string aPath)
			: base(IntPtr.Zero)
		{
			Path = aPath;
		}

		internal ItemIdList(IShellFolder shlf, string aPath)
			: base(IntPtr.Zero)
		{
			int chEaten;
			int dwAttributes = 0;
			IntPtr returnidlist;

			if (shlf == null)
			{
				shlf = FileSystemNative.NativeMethods.GetDesktopFolder();
			}

			int code = shlf.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, aPath, out chEaten, out returnidlist, ref dwAttributes);
			if (FileSystemNative.NativeMethods.Succeeded(code))
			{
				SetHandle(returnidlist);
			}
		}

		#endregion

		#region Methods specific to this class

		public override bool IsInvalid
		{
			get { return (handle == IntPtr.Zero); }
		}

		public bool IsInNetwork
		{
			get
			{
				if (IsInvalid || Count < 1)
				{
					return false;
				}

				ItemIdList networkItemIdList = TryGetSpecialFolder(ShellFolder.Network);
				using (var partialItemIdList = GetPart(0, 1))
				{
					return partialItemIdList.Equals(networkItemIdList);
				}
			}
		}

		#endregion

		#region Methods inherited from ItemIdListBase

		protected sealed override bool ReleaseHandle()
		{
			// Dispose managed state (managed objects).
			if (!IsInvalid)
			{
				// Free unmanaged resources.
				lock (_typelock)
				{
					Marshal.FreeCoTaskMem(handle);
					handle = IntPtr.Zero;
					Debug.Assert(IsInvalid);
				}
			}

			return true;
		}

		#endregion

		#region Protected / private methods

		internal IntPtr GetHandle()
		{
			return handle;
		}

		private void SetHandle(IntPtr value)
		{
			Debug.Assert((handle != value) || (handle == IntPtr.Zero), CodeHelper.String.ite_SameIdList);

			// Free the old x-block from the native system.
			ReleaseHandle();

			// assign the new result
			handle = value;

			mSpecialFolder = null;
			mPath = null;
		}

		private static IntPtr MemAlloc(int byteCount)
		{
			return Marshal.AllocCoTaskMem(byteCount);
		}

		/// <summary>
		/// Returns the size in bytes of an id list.
		/// </summary>
		/// <param name="idList">id list to be processed</param>
		/// <returns>the number of bytes of the given idlist, including the terminator.</returns>
		protected static int GetPidlSize(IntPtr idList)
		{
			if (idList == IntPtr.Zero)
			{
				return 0;
			}

			var count = 0;

			var itemSize = Marshal.ReadInt16(idList); // first 2 bytes of shell id = size of item
			count += 2;
			while (itemSize != 0)
			{
				count += itemSize; // add item size to byte count
				idList = GetNextPidl(idList);
				itemSize = Marshal.ReadInt16(idList);
			}
			return count;
		}

		/// <summary>
		/// Returns the pidl count of an id list.
		/// </summary>
		/// <param name="idList">id list to be processed</param>
		/// <returns>the number of pidls in the given idlist.</returns>
		protected static int GetPidlCount(IntPtr idList)
		{
			if (idList == IntPtr.Zero)
			{
				return 0;
			}

			var count = 0;

			var itemSize = Marshal.ReadInt16(idList); // first 2 bytes of shell id = size of item
			while (itemSize != 0)
			{
				count++;
				idList = GetNextPidl(idList);
				itemSize = Marshal.ReadInt16(idList);
			}
			return count;
		}

		/// <summary>
		/// Returns a copy of the passed item id list.
		/// </summary>
		/// <param name="source">id list source</param>
		/// <returns>memory handle allocated through CoTaskMemAlloc</returns>
		protected internal static IntPtr CopyItemIdList(IntPtr source)
		{
			var byteCount = GetPidlSize(source);
			if (byteCount == 0)
			{
				return IntPtr.Zero;
			}
			var hMem = MemAlloc(byteCount);
			var buffer = new byte[byteCount];
			Marshal.Copy(source, buffer, 0, byteCount);
			Marshal.Copy(buffer, 0, hMem, byteCount);
			return hMem;
		}

		/// <summary>
		/// Returns the next pidl handle in id list
		/// </summary>
		/// <param name="pidl">currend pidl</param>
		/// <returns>pidl handle of the next pidl</returns>
		private static IntPtr GetNextPidl(IntPtr pidl)
		{
			// read the byte count of the current pidl item
			// and add this number to the current pidl handle
			short count = Marshal.ReadInt16(pidl);
			return (count == 0) ? IntPtr.Zero : new IntPtr(pidl.ToInt64() +
																										 count);
		}

		#endregion

		#region Properties

		public int Count
		{
			get
			{
				if (IsInvalid)
				{
					return 0;
				}
				return GetPidlCount(GetHandle());
			}
		}

		public bool IsRootOfNamespace
		{
			get
			{
				return (Count == 0);
			}
		}

		private string mPath;

		/// <summary>
		/// Returns the path represented by this IdList
		/// </summary>
		[DoNotObfuscate]
		public string Path
		{
			get
			{
				if (mPath == null)
				{
					var path = new StringBuilder(260);
					if (ShellBrowser.IsVistaOrLater &&
							FileSystemNative.NativeMethods.SHGetPathFromIDListEx(GetHandle(), path, 260, GPFIDL_FLAGS.GPFIDL_DEFAULT))
					{
						var longPath = new StringBuilder(260);
						var fullPathLength =0U;
						if (path.Length >= 10)
							fullPathLength = FileSystemNative.NativeMethods.GetLongPathName(path.ToString(), longPath, 260);
						if (fullPathLength == 0)
							mPath = path.ToString();
						else
							mPath = longPath.ToString();
						return mPath;
					}
					else if (FileSystemNative.NativeMethods.SHGetPathFromIDList(GetHandle(), path))
					{
						mPath = path.ToString();
					}
					else
					{
						mPath = string.Empty;
					}
				}
				return mPath;
			}
			private set
			{
				int chEaten;
				int dwAttributes = 0;
				IntPtr returnidlist;
				if (FileSystemNative.NativeMethods.Succeeded(FileSystemNative.NativeMethods.GetDesktopFolder().ParseDisplayName(
					IntPtr.Zero, IntPtr.Zero, value, out chEaten, out returnidlist, ref dwAttributes)))
				{
					SetHandle(returnidlist);
					mPath = value;
				}
			}
		}

		public string Caption
		{
			get
			{
				string toRet = null;
				if (!IsRootOfNamespace)
				{
					ShellNameResult strret;
					if (FileSystemNative.NativeMethods.Succeeded(FileSystemNative.NativeMethods.GetDesktopFolder().GetDisplayNameOf(
						GetHandle(), SIGDN.SIGDN_DESKTOPABSOLUTEEDITING, out strret)))
					{
						toRet = FileSystemNative.NativeMethods.StrRetToString(this, strret);
					}
				}
				else
				{
					toRet = ShellBrowser.GetDesktopName();
				}
				return toRet;
			}
		}

		private static ItemIdList TryGetSpecialFolder(ShellFolder aShellFolder)
		{
			InitCustomFolders();
			var index = (int)aShellFolder;
			return index < AllLoadedFolders.Length ? AllLoadedFolders[index] : null;
		}

		private static void InitCustomFolders()
		{
			if (allItemIdLists != null)
			{
				return;
			}
			var values = Enum.GetValues(typeof(ShellFolder));
			allItemIdLists = new List<ItemIdList>();
			foreach (ShellFolder folder in values)
			{
				ItemIdList currentlyLoaded;
				try
				{
					currentlyLoaded = new ItemIdList(folder);
					allItemIdLists.Add(currentlyLoaded);
					if ((int)folder < AllLoadedFolders.Length)
					{
						AllLoadedFolders[(int)folder] = currentlyLoaded;
					}
				}
				catch { }
			}
		}

		private ShellFolder? mSpecialFolder;

		/// <summary>
		/// Gets the special folder (such as desktop, recycle bin, etc) represented by this ItemIdList
		/// </summary>
		public ShellFolder SpecialFolder
		{
			get
			{
				if (mSpecialFolder != null)
				{
					return mSpecialFolder.Value;
				}
				InitCustomFolders();
				foreach (ItemIdList loaded in allItemIdLists)
				{
					if (Equals(loaded) || (loaded.SpecialFolder == ShellFolder.Personal && PathCollection.SamePath(loaded.Path, Path)))
					{
						mSpecialFolder = loaded.SpecialFolder;
						break;
					}
				}
				if (mSpecialFolder == null)
				{
					mSpecialFolder = ShellFolder.Unknown;
				}
				return mSpecialFolder.Value;
			}
		}

		/// <summary>
		/// Returns whether this ItemIdList represents the specified special folder
		/// </summary>
		/// <param name="aShellFolder">the shell folder to verify</param>
		/// <returns>whether this ItemIdList represents the specified special folder</returns>
		public bool IsSpecialFolder(ShellFolder aShellFolder)
		{
			if (aShellFolder == ShellFolder.Unknown)
				return SpecialFolder == ShellFolder.Unknown;
			ItemIdList aSpecialItemIdList = TryGetSpecialFolder(aShellFolder);
			return Equals(aSpecialItemIdList) || (aShellFolder == ShellFolder.Personal && PathCollection.SamePath(aSpecialItemIdList.Path, Path));
		}

		#endregion

		#region Private Members

		private static object _typelock = new object();

		private static List<ItemIdList> allItemIdLists;
		private static readonly ItemIdList[] AllLoadedFolders = new ItemIdList[256]; // maximum range for a byte

		#endregion

		#region Overridden basic functionality

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			var other = obj as ItemIdList;
			if (other == null)
			{
				return false;
			}
			return CompareTo(other) == 0;
		}

		public bool Equals(ItemIdList other)
		{
			// A special folder that could not be loaded (null) equals no list.
			return other != null && CompareTo(other) == 0;
		}

		public int CompareTo(ItemIdList other)
		{
			if (other == null)
			{
				throw new ArgumentNullException(CodeHelper.String.ite_Null);
			}
			return FileSystemNative.NativeMethods.GetDesktopFolder().CompareIDs(
				0, GetHandle(), other.GetHandle()
				);
		}

		#endregion

		#region Specific Public Methods

		public ItemIdList LastPart()
		{
			return Count > 0 ? GetPart(Count - 1, 1) : this;
		}

		/// <summary>
		/// Returns a partial item id list
		/// </summary>
		/// <param name="from">starting from part (zero based)</param>
		/// <param name="length">length number of parts (zero based)</param>
		/// <returns>partial item ID list</returns>
		public ItemIdList GetPart(int from, int length)
		{
			if (from < 0)
			{
				throw new ArgumentOutOfRangeException(CodeHelper.String.Item_Name);
			}
			if (length == 0 && from == 0)
			{
				return new ItemIdList(ShellFolder.Desktop);
			}
			var buffer = GetHandle(); // don't modify this!
			int pidlPart;
			for (pidlPart = 0; ((Marshal.ReadInt16(buffer) != 0) && (pidlPart < from)); pidlPart++)
				buffer = GetNextPidl(buffer);
			if (Marshal.ReadInt16(buffer) == 0)
			{
				throw new ArgumentOutOfRangeException(CodeHelper.String.Item_Name,
					CodeHelper.String.ite_PartLookupfailed);
			}
			var nativePartialIdList = CopyItemIdList(buffer);
			if (nativePartialIdList == IntPtr.Zero)
			{
				throw new ArgumentOutOfRangeException("", CodeHelper.String.ite_PartCopyFailed);
			}
			buffer = nativePartialIdList;
			for (pidlPart = 0; ((Marshal.ReadInt16(buffer) != 0) && (pidlPart < length)); pidlPart++)
				buffer = GetNextPidl(buffer);

			Marshal.WriteInt16(buffer, 0);

			return new ItemIdList(nativePartialIdList);
		}

		/// <summary>
		/// Combines two independant IdList into one.
		/// </summary>
		/// <param name="toConcat">the second part</param>
		/// <returns>combination</returns>
		public ItemIdList Concat(ItemIdList toConcat)
		{
			if (toConcat == null)
			{
				return new ItemIdList(this);
			}
			int bSize1 = GetPidlSize(GetHandle());
			var bSize2 = GetPidlSize(toConcat.GetHandle());
			if (!IsInvalid && !toConcat.IsInvalid)
				bSize1 -= 2; // cut end zero
			var newListHandle = MemAlloc(bSize1 + bSize2);
			var buffer = new byte[bSize1 + bSize2];
			if (bSize1 > 0)
			{
				Marshal.Copy(GetHandle(), buffer, 0, bSize1);
			}
			// now fill with the merging idlist
			for (var i = 0; i < bSize2; i++)
			{
				buffer[bSize1 + i] = Marshal.ReadByte(toConcat.GetHandle(), i);
			}
			Marshal.Copy(buffer, 0, newListHandle, bSize1 + bSize2);
			return new ItemIdList(newListHandle);
		}

		public ItemIdList ConcatRelativeIdList(IntPtr idList)
		{
			if (idList == IntPtr.Zero)
			{
				return new ItemIdList(this);
			}
			int bSize1 = GetPidlSize(GetHandle());
			var bSize2 = GetPidlSize(idList);
			if (!IsInvalid)
				bSize1 -= 2; // cut end zero since we'll always be concatenating a relative ID (IdList)
			var newListHandle = MemAlloc(bSize1 + bSize2);
			var buffer = new byte[bSize1 + bSize2];
			if (bSize1 > 0)
			{
				Marshal.Copy(GetHandle(), buffer, 0, bSize1);
			}
			// now fill with the merging idlist
			for (var i = 0; i < bSize2; i++)
			{
				buffer[bSize1 + i] = Marshal.ReadByte(idList, i);
			}
			Marshal.Copy(buffer, 0, newListHandle, bSize1 + bSize2);
			return new ItemIdList(newListHandle);
		}

		#endregion
	}

	public abstract class ItemIdListBase : IDisposable
	{
		internal IntPtr handle;

		protected abstract bool ReleaseHandle();
		public abstract bool IsInvalid { get; }

		protected ItemIdListBase(IntPtr p_Handle)
		{
			handle = p_Handle;
		}

		~ItemIdListBase()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}

			ReleaseHandle();
		}
	}
}
