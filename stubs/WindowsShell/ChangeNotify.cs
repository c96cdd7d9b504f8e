// Stand-in for the shell's change notices (shell32 SHChangeNotifyRegister, SHChangeNotifyDeregister,
// SHChangeNotify): a registered folder is watched with a FileSystemWatcher, and each change is sent to the
// registered window as the shell does it: message = the registered id, wParam = a pointer to the two
// item id lists, lParam = the SHCNE event. The message is handled on the window's thread before the lists are freed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace WindowsShell
{
	/// <summary>Registrations of windows for the shell's change notices.</summary>
	public static class ChangeNotify
	{
		const int FileRename = 0x1, FileCreate = 0x2, FileDelete = 0x4, FolderCreate = 0x8, FolderUpdate = 0x1000, FileChange = 0x2000, FolderRename = 0x20000;

		class Registration
		{
			public IntPtr Window;
			public int Message, Events;
			public string Path;
			public FileSystemWatcher Watcher;
		}

		static readonly Dictionary<uint, Registration> registrations = new Dictionary<uint, Registration>();
		static uint lastId;

		/// <summary>SHChangeNotifyRegister for one entry; returns the registration id, 0 on failure.</summary>
		public static uint SHChangeNotifyRegister(IntPtr hwnd, int events, int message, IntPtr pidl, bool recursive)
		{
			var sb = new System.Text.StringBuilder();
			ShellNamespace.SHGetPathFromIDList(pidl, sb);
			var r = new Registration { Window = hwnd, Message = message, Events = events, Path = sb.ToString() };
			if (Directory.Exists(r.Path))
			{
				r.Watcher = new FileSystemWatcher(r.Path) { IncludeSubdirectories = recursive };
				r.Watcher.Created += (s, e) => Queue(r, Directory.Exists(e.FullPath) ? FolderCreate : FileCreate, e.FullPath, null);
				r.Watcher.Deleted += (s, e) => Queue(r, FileDelete, e.FullPath, null);
				r.Watcher.Changed += (s, e) => Queue(r, Directory.Exists(e.FullPath) ? FolderUpdate : FileChange, e.FullPath, null);
				r.Watcher.Renamed += (s, e) => Queue(r, Directory.Exists(e.FullPath) ? FolderRename : FileRename, e.OldFullPath, e.FullPath);
				r.Watcher.EnableRaisingEvents = true;
			}
			lock (registrations)
			{
				registrations[++lastId] = r;
				return lastId;
			}
		}

		/// <summary>SHChangeNotifyDeregister.</summary>
		public static bool SHChangeNotifyDeregister(uint id)
		{
			Registration r;
			lock (registrations)
			{
				if (!registrations.TryGetValue(id, out r))
					return false;
				registrations.Remove(id);
			}
			if (r.Watcher != null)
				r.Watcher.Dispose();
			return true;
		}

		/// <summary>SHChangeNotify with a path: tells every window registered for a folder that holds the path.</summary>
		public static void SHChangeNotify(int eventId, string path)
		{
			var targets = new List<Registration>();
			lock (registrations)
				foreach (var r in registrations.Values)
					if (r.Path.Length > 0 && (path + "/").StartsWith(r.Path.TrimEnd('/') + "/", StringComparison.Ordinal))
						targets.Add(r);
			foreach (var r in targets)
				Queue(r, eventId, path, null);
		}

		static readonly Queue<Action> pending = new Queue<Action>();
		static bool sending;

		/// <summary>Notices are sent one after the other, in the order of the changes.</summary>
		static void Queue(Registration r, int eventId, string path1, string path2)
		{
			if ((eventId & r.Events) == 0)
				return;
			lock (pending)
			{
				pending.Enqueue(() => Send(r, eventId, path1, path2));
				if (sending)
					return;
				sending = true;
			}
			ThreadPool.QueueUserWorkItem(delegate
			{
				while (true)
				{
					Action send;
					lock (pending)
					{
						if (pending.Count == 0)
						{
							sending = false;
							return;
						}
						send = pending.Dequeue();
					}
					send();
				}
			});
		}

		static bool IsRegistered(Registration r)
		{
			lock (registrations)
				return registrations.ContainsValue(r);
		}

		static void Send(Registration r, int eventId, string path1, string path2)
		{
			if (!IsRegistered(r))
				return;
			IntPtr pidls = Marshal.AllocCoTaskMem(2 * IntPtr.Size);
			IntPtr pidl1 = ShellNamespace.PidlFromPath(path1);
			IntPtr pidl2 = path2 == null ? IntPtr.Zero : ShellNamespace.PidlFromPath(path2);
			Marshal.WriteIntPtr(pidls, pidl1);
			Marshal.WriteIntPtr(pidls, IntPtr.Size, pidl2);
			try
			{
				SendMessage(r, pidls, new IntPtr(eventId));
			}
			finally
			{
				Marshal.FreeCoTaskMem(pidl1);
				Marshal.FreeCoTaskMem(pidl2);
				Marshal.FreeCoTaskMem(pidls);
			}
		}

		/// <summary>user32 SendMessage: the window's procedure handles the message on the window's thread while the caller
		/// waits; a registration ended meanwhile gets no more notices.</summary>
		static void SendMessage(Registration r, IntPtr wParam, IntPtr lParam)
		{
			Control window = Control.FromHandle(r.Window);
			if (window == null || window.IsDisposed)
				return;
			try
			{
				window.Invoke((MethodInvoker)delegate
				{
					Message m = Message.Create(r.Window, r.Message, wParam, lParam);
					if (IsRegistered(r))
						window.WindowTarget.OnMessage(ref m);
				});
			}
			catch (Exception e) when (e is ObjectDisposedException || e is InvalidOperationException)
			{
				// the window went away while the notice was on its way
			}
		}
	}
}
