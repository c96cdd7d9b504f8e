/*
 * Shows and edits the maximum size of the Windows event log held by the shared
 * LogListBaseWindowsEventLog instance, and shows how many entries that log holds. The constructor
 * loads both values, LogSizeValidating rounds edits down to a 64 KB step, and the new size reaches
 * the event log only when TryApplyLogSize runs. The clear button and the F5 key act on the same
 * shared instance.
 */
namespace EventLogSettings
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;

    using Cysaren;
    using Cysaren.ComponentModel;
    using Cysaren.ExchangeServerToolbox;
    using Cysaren.Forms;
    using Cysaren.Forms.UserControls;

    /// <summary>
    /// The log properties user control.
    /// </summary>
    internal partial class EventLogSettingsControl : UserControl
    {
        /// <summary>
        /// The new control instance.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]    
        public EventLogSettingsControl()
        {
            try
            {
                this.InitializeComponent();

                // Assigning a value outside the designer's 1024 to 200000 range throws, so the
                // catch below runs and the entry count label keeps its designer text.
                this.logSizeUpDown.Value =
                    LogListBaseWindowsEventLog<ESTMailMessage>.Instance.EventLog.MaximumKilobytes;
                this.entriesCountValueLabel.Text =
                    LogListBaseWindowsEventLog<ESTMailMessage>.Instance.EventLog.Entries.Count.ToString(CultureInfo.InvariantCulture);

                this.BringToFront();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Apply information from controls to object.
        /// </summary>
        /// <returns>Operation success.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]    
        public bool TryApplyLogSize()
        {
            try
            {
                // The cast cannot overflow because the control's range tops out at 200000; any
                // exception from the event log setter is shown and reported as false.
                this.SetMaximumLogSize((int)this.logSizeUpDown.Value);

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return false;
        }

        /// <summary>
        /// Set the maximum event log size.
        /// </summary>
        /// <param name="sizeInKilobytes">The maximum size in kilobytes.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]    
        private void SetMaximumLogSize(int sizeInKilobytes)
        {    
            LogListBaseWindowsEventLog<ESTMailMessage>.Instance.EventLog.MaximumKilobytes =
                sizeInKilobytes;
        }

        /// <summary>
        /// Clear event log.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]    
        private void ClearButtonClick(object sender, EventArgs e)
        {
            // Empties the in-memory list first and then the underlying event log. The count label
            // is not updated here, so it keeps its old value until F5 is pressed.
            LogListBaseWindowsEventLog<ESTMailMessage>.Instance.Clear();

            LogListBaseWindowsEventLog<ESTMailMessage>.Instance.EventLog.Clear();
        }

        /// <summary>
        /// Round event log size to 64 KB boundary.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]    
        private void LogSizeValidating(object sender, CancelEventArgs e)
        {
            // Rounds down to a multiple of 64: for example, 1100 % 64 is 12, so the value becomes
            // 1088. Both 1024 and 200000 are multiples of 64, so the result never leaves the
            // allowed range.
            decimal remainder = this.logSizeUpDown.Value % 64;
            if (remainder != 0)
            {
                this.logSizeUpDown.Value = this.logSizeUpDown.Value - remainder;
            }
        }

        /// <summary>
        /// Process commands from keyboard.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]    
        private void ControlKeyUp(object sender, KeyEventArgs e)
        {
            switch(e.KeyCode)
            {
                case Keys.F5:
                    // Re-reads the entry count so the label can be refreshed on demand after the
                    // log changes.
                    this.entriesCountValueLabel.Text =
                        LogListBaseWindowsEventLog<ESTMailMessage>.Instance.EventLog.Entries.Count.ToString(
                            CultureInfo.CurrentCulture);
                    break;
            }
        }
    }
}
