/*
 * Checks that ESTCommonUtils.ExecEmlFile opens an .eml file through the shell association
 * registered under HKEY_CLASSES_ROOT. The test points .eml at a temporary ProgId whose open
 * command copies the file to a unique temp path, so a successful open shows up as that copy. The
 * previous association is restored in finally, even if the test fails.
 */
using System;
using System.IO;
using Cysaren.ExchangeServerToolbox;
using Microsoft.Win32;
using Xunit;

namespace Cysaren.Tests.Core
{
    public class ExecEmlFileTests
    {
        [Fact]
        public void OpensASavedMailThroughItsAssociation()
        {
            string opened = Path.Combine(Path.GetTempPath(), "est-opened-" + Guid.NewGuid().ToString("N") + ".eml");
            object oldProgId;
            using (RegistryKey extension = Registry.ClassesRoot.CreateSubKey(".eml"))
            {
                // The default value may be absent; a null here makes the finally block delete the
                // value instead of restoring one.
                oldProgId = extension.GetValue(string.Empty);
                extension.SetValue(string.Empty, "ESTTest.eml");
            }
            using (RegistryKey command = Registry.ClassesRoot.CreateSubKey(@"ESTTest.eml\shell\open\command"))
                command.SetValue(string.Empty, "/bin/cp \"%1\" \"" + opened + "\"");
            try
            {
                ESTCommonUtils.ExecEmlFile(TestData.PathOf("plain.eml"));
                // The handler runs in another process, so Retry polls until the copy exists and
                // matches the original content.
                Assert.Equal(TestData.Read("plain.eml"), Programs.Retry(() => File.ReadAllText(opened)));
            }
            finally
            {
                using (RegistryKey extension = Registry.ClassesRoot.CreateSubKey(".eml"))
                {
                    if (oldProgId == null)
                        extension.DeleteValue(string.Empty, false);
                    else
                        extension.SetValue(string.Empty, oldProgId);
                }
                Registry.ClassesRoot.DeleteSubKeyTree("ESTTest.eml", false);
                File.Delete(opened);
            }
        }
    }
}
