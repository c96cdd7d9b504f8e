using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Cysaren.Utils
{
    /// <summary>
    /// Console helpers for the programs' install switches.
    /// </summary>
    public static class Installation
    {
        [DllImport("kernel32.dll")]
        private static extern bool AttachConsole(int pProcessId);

        [DllImport("kernel32.dll")]
        private static extern bool AllocConsole();

        /// <summary>
        /// Gives a Windows program a console for its output: its parent's, else a new one. Under Mono it has one.
        /// </summary>
        public static void CreateConsoleForWindowsApplication()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && !AttachConsole(-1))
                AllocConsole();
        }

        /// <summary>
        /// Waits for Enter, so that the console is not closed before its text is read.
        /// </summary>
        public static void ConsoleAskForOption()
        {
            Console.WriteLine("Press Enter to continue.");
            Console.ReadLine();
        }

        /// <summary>
        /// Registers the COM classes of the assembly at pAssemblyPath as regasm does: for each public
        /// COM-visible class with a default constructor HKEY_CLASSES_ROOT\&lt;ProgID&gt; (its type name,
        /// CLSID) and, with pSetCodeBase, its value CodeBase, the assembly's full path.
        /// </summary>
        public static void RegisterAssembly(string pAssemblyPath, bool pSetCodeBase)
        {
            string path = System.IO.Path.GetFullPath(pAssemblyPath);
            Assembly assembly = Assembly.LoadFrom(path);
            foreach (Type type in assembly.GetExportedTypes())
            {
                ComVisibleAttribute visible = (ComVisibleAttribute)(Attribute.GetCustomAttribute(type, typeof(ComVisibleAttribute)) ?? Attribute.GetCustomAttribute(assembly, typeof(ComVisibleAttribute)));
                if (!type.IsClass || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null || (visible != null && !visible.Value))
                    continue;
                ProgIdAttribute progId = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(progId != null ? progId.Value : type.FullName))
                {
                    key.SetValue(string.Empty, type.FullName);
                    key.CreateSubKey("CLSID").SetValue(string.Empty, type.GUID.ToString("B").ToUpperInvariant());
                    if (pSetCodeBase)
                        key.SetValue("CodeBase", path);
                }
            }
        }
    }
}
