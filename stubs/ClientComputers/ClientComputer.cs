// Stand-in for the client PCs of the Windows network and the remote installation on them: the network
// browser's list of computers (netapi32 NetServerEnum), their remote registry (RegConnectRegistry) and a setup
// copied to their admin share and started there (WMI Win32_Process.Create). A computer is a folder below Root:
// its registry is the file registry.reg in it (regedit's export format, HKEY_LOCAL_MACHINE keys), its disk the
// folder itself; a file named "offline" in it means the computer is switched off.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ClientComputers
{
	/// <summary>A computer of the network.</summary>
	public class ClientComputer
	{
		const string cLocalMachine = "HKEY_LOCAL_MACHINE\\";

		/// <summary>The folder of the network, one subfolder a computer; by default ClientComputers beside this assembly.</summary>
		public static string Root = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ClientComputers");

		ClientComputer(string pName)
		{
			Name = pName;
		}

		public string Name { get; private set; }

		string Folder
		{
			get { return Path.Combine(Root, Name); }
		}

		string RegistryFile
		{
			get { return Path.Combine(Folder, "registry.reg"); }
		}

		/// <summary>NetServerEnum: the computers the network's browse list names, switched on or not.</summary>
		public static IEnumerable<ClientComputer> List()
		{
			if (!Directory.Exists(Root))
				return new ClientComputer[0];
			return Directory.GetDirectories(Root).OrderBy(d => d).Select(d => new ClientComputer(Path.GetFileName(d)));
		}

		/// <summary>Whether the computer runs a server edition (ProductOptions\ProductType other than WinNT).</summary>
		public bool IsServer
		{
			get
			{
				string type = GetValue(@"SYSTEM\CurrentControlSet\Control\ProductOptions", "ProductType");
				return type != null && !type.Equals("WinNT", StringComparison.OrdinalIgnoreCase);
			}
		}

		/// <summary>Connects to the computer; throws IOException as Windows does when it does not answer.</summary>
		public void Connect(TimeSpan pTimeout)
		{
			if (!Directory.Exists(Folder) || File.Exists(Path.Combine(Folder, "offline")))
				throw new IOException("The network path was not found. (\\\\" + Name + ")");
		}

		/// <summary>Whether the key HKLM\pKey exists in the computer's registry.</summary>
		public bool KeyExists(string pKey)
		{
			return ReadRegistry().ContainsKey(pKey);
		}

		/// <summary>The string value pValueName of HKLM\pKey, null where there is none.</summary>
		public string GetValue(string pKey, string pValueName)
		{
			Dictionary<string, string> values;
			string value;
			return ReadRegistry().TryGetValue(pKey, out values) && values.TryGetValue(pValueName, out value) ? value : null;
		}

		/// <summary>
		/// Copies the setup pSetupPath to the computer's ADMIN$\Temp and runs it there: the setup records its product
		/// (the file's name without extension) under Uninstall in the computer's registry. Returns the exit code, 0.
		/// </summary>
		public int RunSetup(string pSetupPath)
		{
			Connect(TimeSpan.Zero);
			string temp = Path.Combine(Folder, "Windows", "Temp");
			Directory.CreateDirectory(temp);
			File.Copy(pSetupPath, Path.Combine(temp, Path.GetFileName(pSetupPath)), true);
			string product = Path.GetFileNameWithoutExtension(pSetupPath);
			File.AppendAllText(RegistryFile, "\r\n[" + cLocalMachine + UninstallKey(product) + "]\r\n\"DisplayName\"=\"" + product + "\"\r\n");
			return 0;
		}

		/// <summary>The Uninstall key of a product, relative to HKLM.</summary>
		public static string UninstallKey(string pProduct)
		{
			return @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + pProduct;
		}

		/// <summary>The HKLM keys of registry.reg, each with its string values.</summary>
		Dictionary<string, Dictionary<string, string>> ReadRegistry()
		{
			Connect(TimeSpan.Zero);
			var keys = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
			if (!File.Exists(RegistryFile))
				return keys;
			Dictionary<string, string> current = null;
			foreach (string line in File.ReadAllLines(RegistryFile).Select(l => l.Trim()))
			{
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					string key = line.Substring(1, line.Length - 2);
					current = null;
					if (!key.StartsWith(cLocalMachine, StringComparison.OrdinalIgnoreCase))
						continue;
					key = key.Substring(cLocalMachine.Length);
					// A key implies its parents, as in the registry.
					for (int i = key.IndexOf('\\'); i > 0; i = key.IndexOf('\\', i + 1))
						if (!keys.ContainsKey(key.Substring(0, i)))
							keys[key.Substring(0, i)] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					if (!keys.TryGetValue(key, out current))
						keys[key] = current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				}
				else if (current != null && line.StartsWith("\"") && line.Contains("\"=\""))
				{
					int split = line.IndexOf("\"=\"");
					current[line.Substring(1, split - 1)] = line.Substring(split + 3).TrimEnd('"').Replace("\\\\", "\\");
				}
			}
			return keys;
		}
	}
}
