/*
 * Checks ESTCommonUtils' registry-backed settings. Values are written under the settings key and
 * read through a cache that ClearRegistrySettingsRead empties. They are converted from their
 * stored text to the type asked for, and another process sees them once Mono has flushed its
 * registry to disk. DebugMode and UseSystemCodePage go through the same store, and the encoding
 * follows UseSystemCodePage; a finally block puts both back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Cysaren.ExchangeServerToolbox;
using Microsoft.Win32;
using Xunit;

namespace Cysaren.Tests.Core
{
    public class CommonUtilsSettingsTests
    {
        [Fact]
        public void SettingsPersistAndSwitchTheEncoding()
        {
            bool debug = ESTCommonUtils.DebugMode, systemCodePage = ESTCommonUtils.UseSystemCodePage;
            try
            {
                string name = "TestSetting" + Guid.NewGuid().ToString("N");
                ESTCommonUtils.SetRegistrySetting(name, "from the test");
                // Clearing the cache makes the next read go to the registry instead of returning
                // the value just written.
                ESTCommonUtils.ClearRegistrySettingsRead();
                Assert.Equal("from the test", ESTCommonUtils.GetRegistrySetting<string>(name, "default"));
                // Mono writes its registry to disk a few seconds after a change.
                Programs.Retry(() => ReadInNewProcess(name) == "from the test" ? 0 : Fail());

                ESTCommonUtils.DebugMode = !debug;
                ESTCommonUtils.ClearRegistrySettingsRead();
                // DebugMode keeps its new value after the cache is cleared, so it is read back
                // from the store.
                Assert.Equal(!debug, ESTCommonUtils.DebugMode);

                ESTCommonUtils.UseSystemCodePage = false;
                // With UseSystemCodePage false the encoding is UTF-8, and with it true the
                // encoding is the system default.
                Assert.Equal(Encoding.UTF8, ESTCommonUtils.GetEncoding());
                ESTCommonUtils.UseSystemCodePage = true;
                Assert.Equal(Encoding.Default, ESTCommonUtils.GetEncoding());
            }
            finally
            {
                ESTCommonUtils.DebugMode = debug;
                ESTCommonUtils.UseSystemCodePage = systemCodePage;
            }
        }

        [Fact]
        public void StoredTextIsConvertedToTheAskedTypeAndCachedUntilCleared()
        {
            string name = "TestSetting" + Guid.NewGuid().ToString("N");
            ESTCommonUtils.SetRegistrySetting(name, 1);
            // A name that was never written returns the default given, here 7.
            Assert.Equal(7, ESTCommonUtils.GetRegistrySetting<int>(name + "Missing", 7));
            // The raw text 42 is written past the cache, so the cached 1 is still returned until
            // the cache is cleared.
            WriteRaw(name, "42");
            Assert.Equal(1, ESTCommonUtils.GetRegistrySetting<int>(name, 0));
            ESTCommonUtils.ClearRegistrySettingsRead();
            Assert.Equal(42, ESTCommonUtils.GetRegistrySetting<int>(name, 0));
            // The stored text True converts to bool, and reading the same text as int throws
            // FormatException.
            WriteRaw(name, "True");
            ESTCommonUtils.ClearRegistrySettingsRead();
            Assert.True(ESTCommonUtils.GetRegistrySetting<bool>(name, false));
            ESTCommonUtils.ClearRegistrySettingsRead();
            Assert.Throws<FormatException>(() => ESTCommonUtils.GetRegistrySetting<int>(name, 0));
        }

        /// <summary>
        /// Throws so that a Retry attempt fails; its int return type lets it stand in the
        /// conditional expression.
        /// </summary>
        static int Fail()
        {
            throw new InvalidOperationException("not written yet");
        }

        static void WriteRaw(string pName, string pValue)
        {
            // Writes plain text under the settings key directly, without ESTCommonUtils and its
            // cache.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ESTCommonUtils.GetSettingsRegKeyString()))
                key.SetValue(pName, pValue);
        }

        /// <summary>
        /// Reads the setting in a new Mono csharp process that references the library and runs in
        /// its folder, so the value comes from the registry on disk and not from this process's
        /// cache; the printed output is returned trimmed.
        /// </summary>
        static string ReadInNewProcess(string pName)
        {
            string dll = typeof(ESTCommonUtils).Assembly.Location;
            ProcessStartInfo info = new ProcessStartInfo("csharp", "-r:\"" + dll + "\" -e 'print(Cysaren.ExchangeServerToolbox.ESTCommonUtils.GetRegistrySetting<string>(\"" + pName + "\", \"default\"));'");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.WorkingDirectory = Path.GetDirectoryName(dll);
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                return output;
            }
        }
    }
}
