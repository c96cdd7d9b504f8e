/*
 * Starts the shared utility core the way the product does and checks that its product name and
 * image are set. It then writes two entries to the Windows event log: one flagged as debug-only
 * while debug mode is off, and one plain warning. Reading back the log named after the product,
 * the warning must appear exactly once from that source, and the debug entry must not appear at
 * all.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Cysaren.ComponentModel;
using Cysaren.ExchangeServerToolbox;
using Cysaren.Utils;
using Xunit;

namespace Cysaren.Tests.Core
{
    public class CoreStartAndEventLogTests
    {
        [Fact]
        public void StartFillsTheCoreAndEntriesReachTheProductLog()
        {
            ESTCommonUtils.InitializeCysarenUtilsCore();
            Assert.True(CysarenUtilsCore.IsInitialized);
            Assert.Equal("ExchangeServerToolbox", CysarenUtilsCore.CoreObject.ProductVarName);
            Assert.NotNull(CysarenUtilsCore.CoreObject.Image);

            // A fresh GUID in each message lets Single pick out this run's entry among those left
            // by earlier runs.
            string entry = "core test " + Guid.NewGuid(), debugEntry = "debug " + entry;
            bool debug = ESTMailMessage.DebugMode;
            try
            {
                // DebugMode is static, so its old value is restored in finally to keep other tests
                // unaffected.
                ESTMailMessage.DebugMode = false;
                ESTMailMessage.WriteSimpleEventLogEntry(debugEntry, EventLogEntryType.Information, true);
                LogObjectBaseWindowsEventLog<ESTMailMessage>.WriteSimpleEventLogEntry(entry, EventLogEntryType.Warning);
            }
            finally
            {
                ESTMailMessage.DebugMode = debug;
            }

            using (EventLog log = new EventLog("ExchangeServerToolbox"))
            {
                EventLogEntry[] entries = log.Entries.Cast<EventLogEntry>().ToArray();
                EventLogEntry written = entries.Single(e => e.Message == entry);
                Assert.Equal(EventLogEntryType.Warning, written.EntryType);
                Assert.Equal("ExchangeServerToolbox", written.Source);
                Assert.DoesNotContain(entries, e => e.Message == debugEntry);
            }
        }
    }
}
