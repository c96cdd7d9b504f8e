/*
 * Checks how Settings tracks unsaved edits and how a save reaches another Settings instance, which
 * here plays the part of a different program reading the same file. SaveUndoEnable marks that
 * there are edits to save or undo, and SaveUndoEnableChanged reports each change of that flag. The
 * finally block restores the two touched values and saves them, leaving the shared file as it was
 * found.
 */
using Cysaren.ExchangeServerToolbox;
using Xunit;

namespace Cysaren.Tests.Engine
{
    /// <summary>
    /// The product's settings file, which the service, the snap-in and the installer share.
    /// </summary>
    [Collection("Engine")]
    public class SettingsTests
    {
        [Fact]
        public void EditsAreTrackedAndSavedValuesReachTheOtherPrograms()
        {
            Settings snapIn = Settings.Default;
            int compression = snapIn.CYSARENSettingsBackupCompression;
            string recipient = snapIn.CYSARENTestMailRecipient;
            bool? changed = null;
            // The flag starts cleared so the first user edit is seen as a change and raises the
            // event.
            snapIn.SaveUndoEnable = false;
            snapIn.SaveUndoEnableChanged += (sender, e) => changed = e.Value;
            try
            {
                // Changes made while Loading is true do not count as user edits.
                snapIn.Loading = true;
                snapIn.CYSARENSettingsBackupCompression = 9;
                snapIn.Loading = false;
                Assert.False(snapIn.SaveUndoEnable);
                snapIn.CYSARENSettingsBackupCompression = 7;
                // The first edit after loading sets the flag, and the event reports the new true
                // value.
                Assert.True(snapIn.SaveUndoEnable && changed.Value);
                snapIn.Save(false);
                // Saving clears the flag again, and the event reports false.
                Assert.False(snapIn.SaveUndoEnable || changed.Value);

                // A new instance reads the file just written, so it sees 7.
                Settings service = new Settings();
                Assert.Equal(7, service.CYSARENSettingsBackupCompression);
                service.CYSARENTestMailRecipient = "jdoe@corp.local";
                service.Save();
                // This unsaved edit is discarded by Reload, which also picks up the value the
                // other instance saved and clears the edit flag.
                snapIn.CYSARENSettingsBackupCompression = 1;
                snapIn.Reload();
                Assert.Equal(7, snapIn.CYSARENSettingsBackupCompression);
                Assert.Equal("jdoe@corp.local", snapIn.CYSARENTestMailRecipient);
                Assert.False(snapIn.SaveUndoEnable);
            }
            finally
            {
                snapIn.CYSARENSettingsBackupCompression = compression;
                snapIn.CYSARENTestMailRecipient = recipient;
                snapIn.Save(false);
            }
        }
    }
}
