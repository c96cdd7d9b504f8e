/*
 * Checks three controls of the forms library the way the settings pages use them. A searchable
 * list box deletes through a TextBindingList, a radio button group indexes its buttons by tag or
 * by place, and a progress window is driven from a thread-pool worker. The first two controls are
 * built in code and never shown; the third window is shown modally and closed either by its worker
 * or by a timer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Cysaren.Data;
using Cysaren.Forms;
using Cysaren.Forms.SearchableControls;
using Cysaren.Forms.UserControls;
using Xunit;

namespace Cysaren.Tests.Framework
{
    public class FormsTests
    {
        [Fact]
        public void DeletingFromTheListBoxTellsTheTextBindingListFirst()
        {
            // As on the auto-whitelist page: a deleted entry moves to the un-whitelist.
            TextBindingList autoWhitelist = new TextBindingList { "a@x.org", "b@x.org", "c@x.org" };
            BindingList<string> unWhitelist = new BindingList<string>();
            autoWhitelist.OnBeforeRemove += (sender, e) =>
            {
                // The handler runs before the removal, so the entry must still be in the list when
                // it is copied to the other list.
                Assert.Contains(e.ReferencedObject, autoWhitelist);
                unWhitelist.Add(e.ReferencedObject);
            };
            using (Form form = new Form())
            using (SearchableListBox listBox = new SearchableListBox { AllowDelete = true, SelectionMode = SelectionMode.MultiExtended })
            {
                form.Controls.Add(listBox);
                listBox.DataSource = new BindingSource { DataSource = autoWhitelist };
                form.CreateControl();
                listBox.ClearSelected();
                listBox.SetSelected(1, true);
                listBox.DeleteSelectedItems();
            }
            Assert.Equal(new[] { "a@x.org", "c@x.org" }, autoWhitelist);
            Assert.Equal(new[] { "b@x.org" }, unWhitelist);
        }

        [Fact]
        public void RadioButtonGroupIndexesByTagOrPlaceAndTellsOnlyUserChanges()
        {
            using (RadioButtonGroup group = new RadioButtonGroup { UseRadioButtonTagAsIndex = true })
            {
                TableLayoutPanel panel = new TableLayoutPanel();
                group.Controls.Add(panel);
                RadioButton[] buttons = { new RadioButton { Tag = 3 }, new RadioButton { Tag = 1 }, new RadioButton { Tag = 2 } };
                panel.Controls.AddRange(buttons);
                int changes = 0;
                group.SelectedRadioButtonIndexChanged += (sender, e) => changes++;
                buttons[0].Checked = true;
                // With tags as the index, the first button's tag 3 is its index, not its place 0.
                Assert.Equal(3, group.SelectedRadioButtonIndex);

                group.CreateControl();
                group.SelectedRadioButtonIndex = 2;
                Assert.Same(buttons[2], group.SelectedRadioButton);
                Assert.False(buttons[0].Checked);
                // Index 2 selects the button tagged 2, the third one, and unchecks the first;
                // across both selections the event counts one change.
                Assert.Equal(1, changes);

                group.UseRadioButtonTagAsIndex = false;
                // By place, the same third button has index 2.
                Assert.Equal(2, group.SelectedRadioButtonIndex);
                group.SelectedRadioButtonIndex = -1;
                Assert.Null(group.SelectedRadioButton);
            }
        }

        [Fact]
        public void ProgressWindowClosesOnFinishUnlessAnErrorOccuredAndStopsOnClose()
        {
            // With no error and no early close, the worker finishes in about 600 ms, well before
            // the 3000 ms timer, so the window closes itself and all 3 counts arrive.
            Assert.Equal(Tuple.Create(3, false), RunWorker(false, false));
            // With an error, the window stays open after Finish, so the timer has to close it and
            // the result reports a user close.
            Assert.Equal(Tuple.Create(3, true), RunWorker(true, false));
            Tuple<int, bool> aborted = RunWorker(false, true);
            // A close after 250 ms sets IsAborting, so the loop stops before its third file.
            Assert.True(aborted.Item1 < 3);
        }

        /// <summary>
        /// Shows a ProgressWindow while a worker learns three files as the spam page's worker does.
        /// Gives the count handed over and whether the user had to close the window.
        /// </summary>
        private static Tuple<int, bool> RunWorker(bool pError, bool pCloseWhileRunning)
        {
            using (ProgressWindow window = new ProgressWindow { AppendText = true })
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = pCloseWhileRunning ? 250 : 3000 })
            {
                int count = 0;
                bool closedByUser = false;
                // The count comes only from this event, so it shows what reached the window rather
                // than how far the loop ran.
                window.CustomObjectChanged += (sender, e) => count = (int)((ProgressWindow)sender).CustomObject;
                ThreadPool.QueueUserWorkItem(state =>
                {
                    IProgressCallback callback = (IProgressCallback)state;
                    try
                    {
                        callback.Begin(0, 3);
                        for (int i = 1; i <= 3 && !callback.IsAborting; i++)
                        {
                            callback.Increment(1);
                            callback.SetText("file " + i);
                            Thread.Sleep(200);
                            callback.SetCustomObject(i);
                        }
                        if (pError)
                            callback.ErrorOccured();
                    }
                    finally
                    {
                        // Finish is in a finally block so the window hears of the end even if a
                        // step throws; when there is no error, this is what closes it.
                        callback.Finish();
                    }
                }, window);
                // A Windows Forms timer ticks on the dialog's own message loop, so it can close
                // the window while ShowDialog blocks; it stops first so that it fires only once.
                timer.Tick += (sender, e) => { timer.Stop(); closedByUser = true; window.Close(); };
                timer.Start();
                window.ShowDialog();
                return Tuple.Create(count, closedByUser);
            }
        }
    }
}
