// Stand-in for the Outlook program (OUTLOOK.EXE): starts the Outlook window over a mailbox folder,
// or registers an add-in assembly as regasm would (its [ComRegisterFunction] methods).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

// The add-in's tests run this Outlook window in their own process.
[assembly: InternalsVisibleTo("ExchangeServerToolbox.Tests")]

namespace Outlook
{
    static class Program
    {
        /// <summary>
        /// OUTLOOK.exe [/mailbox=folder] [/server=name] [/version=14]
        /// OUTLOOK.exe /register=addin.dll | /unregister=addin.dll
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            string mailbox = Option(args, "mailbox") ?? "Mailbox";
            string server = Option(args, "server") ?? "localhost";
            int version = int.Parse(Option(args, "version") ?? "14");
            string register = Option(args, "register");
            string unregister = Option(args, "unregister");
            if (register != null || unregister != null)
            {
                Register(register ?? unregister, register != null);
                return 0;
            }
            Application.EnableVisualStyles();
            OutlookApplication app = new OutlookApplication(Path.GetFullPath(mailbox).TrimEnd(Path.DirectorySeparatorChar), server, version);
            Application.Run(app.Explorer);
            // Like Outlook, the process ends with its window, whatever threads the add-ins left.
            Environment.Exit(0);
            return 0;
        }

        static string Option(string[] pArgs, string pName)
        {
            string prefix = "/" + pName + "=";
            return pArgs.Where(a => a.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).Select(a => a.Substring(prefix.Length)).FirstOrDefault();
        }

        /// <summary>
        /// Calls each type's [ComRegisterFunction] (or [ComUnregisterFunction]) method with the type.
        /// </summary>
        static void Register(string pAssembly, bool pRegister)
        {
            Type attribute = pRegister ? typeof(ComRegisterFunctionAttribute) : typeof(ComUnregisterFunctionAttribute);
            foreach (Type type in Assembly.LoadFrom(pAssembly).GetExportedTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.IsDefined(attribute, false)))
                {
                    method.Invoke(null, new object[] { type });
                    Console.WriteLine("{0} {1}", pRegister ? "Registered" : "Unregistered", type.FullName);
                }
            }
        }
    }
}
