/*
 * Checks BackupState's status rules. The two in-progress flags add up, and a done status clears
 * its own in-progress flag but keeps the other flags. Error replaces everything. The wait methods
 * return once the flag clears, or set Error with a message naming the flag when
 * MaxWaitTimeForCompletion runs out. The static limit is restored after the test.
 */
using System.Threading;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Xunit;

namespace Cysaren.Tests.Core
{
    public class BackupStateTests
    {
        [Fact]
        public void ProgressFlagsAddUpAndOtherStatusesReplaceThem()
        {
            BackupState state = new BackupState();
            state.SetStatus(BackupStatus.InsertInProgress);
            state.SetStatus(BackupStatus.DeletionInProgress);
            Assert.True(state.IsInsertInProgress && state.IsDeletionInProgress);
            // InsertDone clears InsertInProgress and keeps DeletionInProgress.
            state.SetStatus(BackupStatus.InsertDone);
            Assert.Equal(BackupStatus.DeletionInProgress | BackupStatus.InsertDone, state.Status);
            state.SetStatus(BackupStatus.InsertInProgress);
            // DeletionDone clears DeletionInProgress and keeps the earlier InsertDone and the new
            // InsertInProgress.
            state.SetStatus(BackupStatus.DeletionDone);
            Assert.Equal(BackupStatus.InsertInProgress | BackupStatus.InsertDone | BackupStatus.DeletionDone, state.Status);
            state.SetStatus(BackupStatus.Error);
            Assert.Equal(BackupStatus.Error, state.Status);
        }

        [Fact]
        public void WaitEndsWhenTheFlagClearsOrTurnsIntoErrorAtTimeout()
        {
            int old = BackupState.MaxWaitTimeForCompletion;
            // A large limit, so this first wait ends because the flag clears and not because of
            // the timeout.
            BackupState.MaxWaitTimeForCompletion = 10000;
            try
            {
                BackupState done = new BackupState();
                done.SetStatus(BackupStatus.InsertInProgress);
                // Another thread sets InsertDone after 300 ms, which must end the wait without a
                // log message.
                new Thread(() => { Thread.Sleep(300); done.SetStatus(BackupStatus.InsertDone); }).Start();
                BackupState.WaitForBackupCompletion(done);
                Assert.Equal(BackupStatus.InsertDone, done.Status);
                Assert.Null(done.LogMessage);

                BackupState.MaxWaitTimeForCompletion = 500;
                BackupState stuck = new BackupState();
                stuck.SetStatus(BackupStatus.DeletionInProgress);
                // Nothing clears this flag, so when the 500 limit runs out the status becomes
                // Error and the message names the stuck flag.
                BackupState.WaitForBackupDeletion(stuck);
                Assert.Equal(BackupStatus.Error, stuck.Status);
                Assert.Contains("DeletionInProgress", stuck.LogMessage);
            }
            finally
            {
                BackupState.MaxWaitTimeForCompletion = old;
            }
        }
    }
}
