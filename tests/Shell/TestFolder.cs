using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Cysaren.Tests.Shell
{
    /// <summary>
    /// A folder the test makes (a.txt, b.txt, sub/) and a file association in HKEY_CLASSES_ROOT whose open
    /// command copies the file to file.opened. The shell tests run one after the other (one window thread).
    /// </summary>
    public sealed class TestFolder : IDisposable
    {
        public const string Extension = ".cysarenshelltest";
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "shelltest-" + Guid.NewGuid().ToString("N").Substring(0, 8));

        public TestFolder()
        {
            Directory.CreateDirectory(System.IO.Path.Combine(Path, "sub"));
            File.WriteAllText(System.IO.Path.Combine(Path, "b.txt"), new string('x', 2000));
            File.WriteAllText(System.IO.Path.Combine(Path, "a.txt"), "a");
            using (RegistryKey ext = Registry.ClassesRoot.CreateSubKey(Extension))
                ext.SetValue(string.Empty, "CysarenShellTest.File");
            using (RegistryKey command = Registry.ClassesRoot.CreateSubKey(@"CysarenShellTest.File\shell\open\command"))
                command.SetValue(string.Empty, "/bin/cp \"%1\" \"%1.opened\"");
        }

        public string this[string pName]
        {
            get { return System.IO.Path.Combine(Path, pName); }
        }

        /// <summary>Handles the window messages of this thread until the condition holds, for up to 10 s.</summary>
        public static bool PumpUntil(Func<bool> pCondition, int pSeconds = 10)
        {
            var watch = Stopwatch.StartNew();
            while (!pCondition() && watch.Elapsed.TotalSeconds < pSeconds)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return pCondition();
        }

        public void Dispose()
        {
            Registry.ClassesRoot.DeleteSubKeyTree(Extension, false);
            Registry.ClassesRoot.DeleteSubKeyTree("CysarenShellTest.File", false);
            Directory.Delete(Path, true);
        }
    }

    [CollectionDefinition("Shell", DisableParallelization = true)]
    public class ShellCollection : ICollectionFixture<TestFolder>
    {
    }
}
