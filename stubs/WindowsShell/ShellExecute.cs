// Stand-in for shell32 ShellExecute: runs a verb of a file through the file's association in the registry's
// HKEY_CLASSES_ROOT as the shell does it (.ext -> ProgID -> shell\<verb>\command, %1 = the file).
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace WindowsShell
{
	/// <summary>Opening files with their associated programs.</summary>
	public static class Shell
	{
		const int SE_ERR_FNF = 2, SE_ERR_NOASSOC = 31;

		/// <summary>ShellExecute: a null or empty verb is the default verb; returns a value above 32 on success.</summary>
		public static IntPtr ShellExecute(IntPtr hwnd, string verb, string file, string parameters, string directory, int showCmd)
		{
			if (!File.Exists(file) && !Directory.Exists(file))
				return new IntPtr(SE_ERR_FNF);
			string command = GetCommand(Path.GetExtension(file), verb);
			if (command == null)
				return new IntPtr(SE_ERR_NOASSOC);
			command = Environment.ExpandEnvironmentVariables(command);
			if (command.Contains("%1") || command.Contains("%L"))
				command = command.Replace("%1", file).Replace("%L", file);
			else
				command += " \"" + file + "\"";
			command = command.Replace("%*", parameters ?? string.Empty);
			// the program is the first, possibly quoted, word of the command line
			int end = command.StartsWith("\"") ? command.IndexOf('"', 1) + 1 : command.IndexOf(' ');
			if (end <= 0)
				end = command.Length;
			var info = new ProcessStartInfo(command.Substring(0, end).Trim('"'), command.Substring(end).Trim()) { UseShellExecute = false };
			if (!string.IsNullOrEmpty(directory))
				info.WorkingDirectory = directory;
			Process.Start(info);
			return new IntPtr(42);
		}

		/// <summary>The command of a verb of an extension's ProgID (or of the extension key itself); the default verb is the shell key's value, else "open", else the first verb.</summary>
		static string GetCommand(string extension, string verb)
		{
			if (string.IsNullOrEmpty(extension))
				return null;
			using (RegistryKey extKey = Registry.ClassesRoot.OpenSubKey(extension))
			{
				string progId = extKey == null ? null : extKey.GetValue(string.Empty) as string;
				foreach (string name in new[] { progId, extension })
				{
					using (RegistryKey shell = string.IsNullOrEmpty(name) ? null : Registry.ClassesRoot.OpenSubKey(name + "\\shell"))
					{
						if (shell == null)
							continue;
						string[] verbs = shell.GetSubKeyNames();
						string chosen = !string.IsNullOrEmpty(verb) ? verb : shell.GetValue(string.Empty) as string;
						if (string.IsNullOrEmpty(chosen))
							chosen = Array.IndexOf(verbs, "open") >= 0 || verbs.Length == 0 ? "open" : verbs[0];
						using (RegistryKey command = shell.OpenSubKey(chosen + "\\command"))
							if (command != null && command.GetValue(string.Empty) is string text)
								return text;
					}
				}
			}
			return null;
		}

		/// <summary>mpr WNetGetConnection: the network source ("\\server\share") mounted at a local name, from /proc/mounts.</summary>
		public static int WNetGetConnection(string localName, System.Text.StringBuilder remoteName, ref int length)
		{
			const int ERROR_NOT_CONNECTED = 2250;
			if (!File.Exists("/proc/mounts"))
				return ERROR_NOT_CONNECTED;
			foreach (string line in File.ReadAllLines("/proc/mounts"))
			{
				string[] fields = line.Split(' ');
				if (fields.Length > 2 && fields[1] == localName.TrimEnd('/').PadRight(1, '/') && (fields[2].StartsWith("cifs") || fields[2].StartsWith("smb") || fields[2].StartsWith("nfs")))
				{
					string remote = fields[0].Contains(":") ? "\\\\" + fields[0].Replace(":/", "\\").Replace(':', '\\') : fields[0];
					remote = remote.Replace('/', '\\');
					remoteName.Length = 0;
					remoteName.Append(remote);
					length = remote.Length;
					return 0;
				}
			}
			return ERROR_NOT_CONNECTED;
		}
	}
}
