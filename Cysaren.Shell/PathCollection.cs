using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Cysaren.Shell
{
	/// <summary>A list of paths, each with an object attached (such as a registration handle); and path helpers.</summary>
	public class PathCollection
	{
		private readonly List<string> m_Paths = new List<string>();
		private readonly List<object> m_Objects = new List<object>();

		/// <summary>Raised before a path is added or deleted.</summary>
		public event EventHandler Changing;
		/// <summary>Raised after a path was added or deleted.</summary>
		public event EventHandler Change;

		public int Count
		{
			get { return m_Paths.Count; }
		}

		public string this[int p_Index]
		{
			get { return m_Paths[p_Index]; }
		}

		public void Add(string p_Path)
		{
			OnChanging();
			m_Paths.Add(p_Path);
			m_Objects.Add(null);
			OnChange();
		}

		public void Delete(int p_Index)
		{
			OnChanging();
			m_Paths.RemoveAt(p_Index);
			m_Objects.RemoveAt(p_Index);
			OnChange();
		}

		/// <summary>The object attached to a path, null if none.</summary>
		public object Objects(int p_Index)
		{
			return m_Objects[p_Index];
		}

		/// <summary>Attaches an object to a path.</summary>
		public void Update(int p_Index, object p_Object)
		{
			m_Objects[p_Index] = p_Object;
		}

		private void OnChanging()
		{
			if (Changing != null)
				Changing(this, EventArgs.Empty);
		}

		private void OnChange()
		{
			if (Change != null)
				Change(this, EventArgs.Empty);
		}

		/// <summary>The folder that holds a path; a root is its own parent.</summary>
		public static string GetParentPathFromPath(string p_Path)
		{
			string path = p_Path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			return path.Length == 0 ? p_Path : (Path.GetDirectoryName(path) ?? p_Path);
		}

		/// <summary>True if both paths name the same object (case counts only where the file system is case-sensitive).</summary>
		public static bool SamePath(string p_Path1, string p_Path2)
		{
			if (string.IsNullOrEmpty(p_Path1) || string.IsNullOrEmpty(p_Path2))
				return false;
			var comparison = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			return string.Equals(Path.GetFullPath(p_Path1).TrimEnd(Path.DirectorySeparatorChar), Path.GetFullPath(p_Path2).TrimEnd(Path.DirectorySeparatorChar), comparison);
		}

		/// <summary>Replaces the mapped drive of a path with its network share (\\server\share\rest); IOException if the drive is not mapped.</summary>
		public static string GetUNCPathFromMappedDrive(string p_Path)
		{
			string root = Path.GetPathRoot(p_Path);
			if (string.IsNullOrEmpty(root))
				throw new ArgumentException(p_Path, "p_Path");
			string drive = root.TrimEnd(Path.DirectorySeparatorChar);
			var remote = new StringBuilder(260);
			int length = remote.Capacity;
			int error = FileSystemNative.NativeMethods.WNetGetConnection(drive.Length == 0 ? root : drive, remote, ref length);
			if (error != 0)
				throw new IOException(new System.ComponentModel.Win32Exception(error).Message);
			return remote.ToString().TrimEnd('\\') + "\\" + p_Path.Substring(root.Length);
		}
	}
}
