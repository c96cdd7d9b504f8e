// Stand-in for the Windows service control manager, which Mono lacks (its ServiceController throws
// NotImplementedException). As on Windows, a service is registered in the registry under
// HKLM\SYSTEM\CurrentControlSet\Services\<Name> (ImagePath, DisplayName, Start, ObjectName, Type,
// DependOnService). A started service is a process in a session of its own: a .NET ServiceBase
// program under mono-service, another .exe under mono, any other command line as it is. Its
// pid and state (and the script that started it) are kept in /tmp/ServiceControl, so that every process sees the same state.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using Microsoft.Win32;

namespace ServiceControl
{
    /// <summary>
    /// Installs, uninstalls, starts, stops and reports the services of this machine.
    /// </summary>
    public static class ServiceManager
    {
        private const string cServicesKey = @"SYSTEM\CurrentControlSet\Services\";

        /// <summary>
        /// Holds per service: its pid, start time and state (.pid), start script (.sh), output (.log) and locks.
        /// </summary>
        public static readonly string StateFolder = Path.Combine(Path.GetTempPath(), "ServiceControl");

        /// <summary>
        /// How long Stop waits after SIGTERM before it kills the service's processes.
        /// </summary>
        public static readonly TimeSpan StopTimeout = TimeSpan.FromSeconds(30);

        [DllImport("libc")] private static extern int kill(int pPid, int pSignal);
        [DllImport("libc")] private static extern int open(string pPath, int pFlags, int pMode);
        [DllImport("libc")] private static extern int flock(int pFd, int pOperation);
        [DllImport("libc")] private static extern int close(int pFd);
        [DllImport("libc")] private static extern int rename(string pOldPath, string pNewPath);

        /// <summary>
        /// Registers the service, or changes its registration when it exists.
        /// </summary>
        public static void Install(string pName, string pDisplayName, string pImagePath, ServiceStartMode pStartMode, string pAccount, params string[] pDependOnService)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(cServicesKey + pName))
            {
                key.SetValue("Type", 16);
                key.SetValue("Start", (int)pStartMode);
                key.SetValue("ImagePath", pImagePath);
                key.SetValue("DisplayName", pDisplayName);
                key.SetValue("ObjectName", pAccount ?? "LocalSystem");
                key.SetValue("DependOnService", pDependOnService, RegistryValueKind.MultiString);
            }
        }

        /// <summary>
        /// Stops the service if it runs and removes its registration.
        /// </summary>
        public static void Uninstall(string pName)
        {
            if (GetStatus(pName) != ServiceControllerStatus.Stopped)
                Stop(pName);
            Registry.LocalMachine.DeleteSubKeyTree(cServicesKey + pName);
        }

        /// <summary>
        /// The services whose DependOnService names this one.
        /// </summary>
        public static string[] GetDependentServices(string pName)
        {
            List<string> dependents = new List<string>();
            using (RegistryKey services = Registry.LocalMachine.CreateSubKey(cServicesKey))
            {
                foreach (string name in services.GetSubKeyNames())
                {
                    using (RegistryKey key = services.OpenSubKey(name))
                    {
                        if (Array.Exists((string[])key.GetValue("DependOnService", new string[0]), d => String.Equals(d, pName, StringComparison.OrdinalIgnoreCase)))
                            dependents.Add(name);
                    }
                }
            }
            return dependents.ToArray();
        }

        /// <summary>
        /// Stopped, StartPending, Running or StopPending; InvalidOperationException when the service is not installed.
        /// </summary>
        public static ServiceControllerStatus GetStatus(string pName)
        {
            OpenKey(pName).Close();
            string[] state = ReadState(pName);
            return state == null ? ServiceControllerStatus.Stopped : (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), state[2]);
        }

        /// <summary>
        /// Starts the stopped services it depends on, then the service's process;
        /// InvalidOperationException when it is disabled, runs already or ends at once.
        /// </summary>
        public static void Start(string pName)
        {
            using (RegistryKey key = OpenKey(pName))
            {
                foreach (string dependency in (string[])key.GetValue("DependOnService", new string[0]))
                {
                    if (GetStatus(dependency) == ServiceControllerStatus.Stopped)
                        Start(dependency);
                }
            }
            int lockFd = Lock(pName);
            try
            {
                string imagePath;
                using (RegistryKey key = OpenKey(pName))
                {
                    if ((int)key.GetValue("Start") == (int)ServiceStartMode.Disabled)
                        throw new InvalidOperationException("Cannot start service " + pName + ": it is disabled.");
                    imagePath = (string)key.GetValue("ImagePath");
                }
                if (ReadState(pName) != null)
                    throw new InvalidOperationException("An instance of the service " + pName + " is already running.");
                // A service that ended by itself leaves mono-service's lock behind.
                File.Delete(StatePath(pName, ".lock"));
                File.WriteAllText(StatePath(pName, ".sh"), "exec setsid " + CommandLine(pName, imagePath) + " </dev/null >>\"" + StatePath(pName, ".log") + "\" 2>&1\n");
                ProcessStartInfo info = new ProcessStartInfo("/bin/sh", "\"" + StatePath(pName, ".sh") + "\"");
                info.UseShellExecute = false;
                info.WorkingDirectory = StateFolder;
                int pid;
                using (Process process = Process.Start(info))
                {
                    pid = process.Id;
                }
                string[] stat = ProcessStat(pid);
                if (stat != null)
                {
                    WriteState(pName, pid, stat[19], ServiceControllerStatus.StartPending);
                    Thread.Sleep(1000);
                }
                if (stat == null || !IsAlive(pid, stat[19]))
                {
                    File.Delete(StatePath(pName, ".pid"));
                    throw new InvalidOperationException("Service " + pName + " ended at once, see " + StatePath(pName, ".log"));
                }
                WriteState(pName, pid, stat[19], ServiceControllerStatus.Running);
            }
            finally
            {
                close(lockFd);
            }
        }

        /// <summary>
        /// Stops the running services that depend on the service, then the service: SIGTERM, and
        /// after StopTimeout SIGKILL to its process group.
        /// </summary>
        public static void Stop(string pName)
        {
            foreach (string dependent in GetDependentServices(pName))
            {
                if (GetStatus(dependent) != ServiceControllerStatus.Stopped)
                    Stop(dependent);
            }
            int lockFd = Lock(pName);
            try
            {
                OpenKey(pName).Close();
                string[] state = ReadState(pName);
                if (state == null)
                    throw new InvalidOperationException("Cannot stop service " + pName + ": it has not been started.");
                int pid = int.Parse(state[0]);
                WriteState(pName, pid, state[1], ServiceControllerStatus.StopPending);
                kill(pid, 15);
                DateTime end = DateTime.Now + StopTimeout;
                while (IsAlive(pid, state[1]) && DateTime.Now < end)
                    Thread.Sleep(100);
                if (IsAlive(pid, state[1]))
                    kill(-pid, 9);
                File.Delete(StatePath(pName, ".pid"));
                File.Delete(StatePath(pName, ".lock"));
            }
            finally
            {
                close(lockFd);
            }
        }

        private static RegistryKey OpenKey(string pName)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(cServicesKey + pName);
            if (key == null)
                throw new InvalidOperationException("Service " + pName + " was not found on computer '.'.");
            return key;
        }

        /// <summary>
        /// The command that runs the ImagePath: an .exe that uses System.ServiceProcess (a ServiceBase
        /// program) under mono-service with its folder as working folder, another .exe under mono,
        /// anything else as it is.
        /// </summary>
        private static string CommandLine(string pName, string pImagePath)
        {
            string exe = pImagePath.StartsWith("\"") ? pImagePath.Substring(1, pImagePath.IndexOf('"', 1) - 1) : pImagePath.Split(' ')[0];
            if (!exe.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                return pImagePath;
            if (!Array.Exists(Assembly.ReflectionOnlyLoadFrom(exe).GetReferencedAssemblies(), a => a.Name == "System.ServiceProcess"))
                return "mono " + pImagePath;
            return "mono-service --no-daemon -l:" + StatePath(pName, ".lock") + " -d:" + Path.GetDirectoryName(exe) + " " + pImagePath;
        }

        private static string StatePath(string pName, string pExtension)
        {
            Directory.CreateDirectory(StateFolder);
            return Path.Combine(StateFolder, pName.ToLowerInvariant() + pExtension);
        }

        /// <summary>
        /// Pid, start time and state of the service's live process, or null.
        /// </summary>
        private static string[] ReadState(string pName)
        {
            string file = StatePath(pName, ".pid");
            if (!File.Exists(file))
                return null;
            string[] state = File.ReadAllText(file).Split(' ');
            return IsAlive(int.Parse(state[0]), state[1]) ? state : null;
        }

        private static void WriteState(string pName, int pPid, string pStartTime, ServiceControllerStatus pStatus)
        {
            string file = StatePath(pName, ".pid");
            File.WriteAllText(file + ".new", pPid + " " + pStartTime + " " + pStatus);
            rename(file + ".new", file);
        }

        /// <summary>
        /// The fields of /proc/pid/stat after the program name (state first, start time 20th), or null.
        /// </summary>
        private static string[] ProcessStat(int pPid)
        {
            try
            {
                string stat = File.ReadAllText("/proc/" + pPid + "/stat");
                return stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <summary>
        /// True while the process with this pid and start time lives (not a zombie).
        /// </summary>
        private static bool IsAlive(int pPid, string pStartTime)
        {
            string[] stat = ProcessStat(pPid);
            return stat != null && stat[0] != "Z" && stat[19] == pStartTime;
        }

        /// <summary>
        /// Serializes Start and Stop of one service across processes (flock); close the result to unlock.
        /// </summary>
        private static int Lock(string pName)
        {
            int fd = open(StatePath(pName, ".ctl"), 0x80042, 420);
            flock(fd, 2);
            return fd;
        }
    }
}
