/*
 * Checks helpers from the utility libraries. They cover two-way data binding against a settings
 * object, reflection calls on private members of a base type, and a thread pool that runs tasks in
 * a chosen apartment. They also cover log filtering by level and the trial's day count kept in the
 * registry. Each test sets the static state it relies on at its start, and the log test restores
 * its level and listener afterwards.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Cysaren.IO;
using Cysaren.Security;
using Cysaren.Utils;
using Microsoft.Win32;
using Xunit;

namespace Cysaren.Tests.Framework
{
    public class UtilsTests
    {
        public class SettingsObject : INotifyPropertyChanged
        {
            private string m_Blacklist = "spam@x.org";

            public event PropertyChangedEventHandler PropertyChanged;

            public string blacklist_from
            {
                get { return m_Blacklist; }
                set
                {
                    m_Blacklist = value;
                    // Raising the event with the property's name is what lets the bound text box
                    // pick up a change made in code.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("blacklist_from"));
                }
            }
        }

        private class LogList : List<string>
        {
            /// <summary>
            /// Read back by reflection in the test, because nothing else shows how often Refresh
            /// ran.
            /// </summary>
            private int m_Refreshed;

            private void Refresh()
            {
                m_Refreshed++;
            }
        }

        /// <summary>
        /// This subclass is empty, so Refresh is private to the base type and must be found there
        /// rather than on the object's own type.
        /// </summary>
        private class EstLogList : LogList
        {
        }

        [Fact]
        public void DataBindingCarriesChangesBothWays()
        {
            SettingsObject settings = new SettingsObject();
            ReflectionUtils.Settings = settings;
            using (Form form = new Form())
            using (TextBox box = new TextBox())
            {
                form.Controls.Add(box);
                box.AddDataBinding("Text", "blacklist_from");
                form.Show();
                Assert.Equal("spam@x.org", box.Text);
                box.Text = "other@x.org";
                Assert.Equal("other@x.org", settings.blacklist_from);
                settings.blacklist_from = "third@x.org";
                Assert.Equal("third@x.org", box.Text);
            }
        }

        [Fact]
        public void SetOnObjectCallsAPrivateMethodOfABaseType()
        {
            // As the event log's refresh verb calls the list's Refresh.
            EstLogList list = new EstLogList();
            // Used here with no value and an argument array, SetOnObject invokes a method; the
            // next call, with a value and no arguments, sets a property.
            ReflectionUtils.SetOnObject(list, "Refresh", null, new object[0]);
            Assert.Equal(1, typeof(LogList).GetField("m_Refreshed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(list));
            ReflectionUtils.SetOnObject(list, "Capacity", 40, null);
            Assert.Equal(40, list.Capacity);
        }

        [Fact]
        public void ThreadPoolRunsEveryTaskOnItsApartment()
        {
            CustomizableThreadPool pool = new CustomizableThreadPool(3, ApartmentState.STA);
            int sta = 0;
            using (CountdownEvent done = new CountdownEvent(10))
            {
                for (int i = 0; i < 10; i++)
                    pool.QueueTask(token =>
                    {
                        // Tasks run on several pool threads at once, so the count is raised with
                        // Interlocked; all ten must land on STA threads within five seconds.
                        if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
                            Interlocked.Increment(ref sta);
                        done.Signal();
                    });
                Assert.True(done.Wait(5000));
            }
            Assert.Equal(10, sta);
        }

        [Fact]
        public void LogWritesWhatItsLevelAllows()
        {
            StringWriter written = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(written);
            Trace.Listeners.Add(listener);
            try
            {
                // At None not even errors are written; at Info errors are written but detail lines
                // are not; at Detailed the formatted detail appears.
                Log.CurrentLogLevel = TraceLogLevel.None;
                Log.LogError("error at none");
                Log.CurrentLogLevel = TraceLogLevel.Info;
                Log.LogError("error at info");
                Log.LogDetailed("detail at info");
                Log.CurrentLogLevel = TraceLogLevel.Detailed;
                Log.LogDetailedFormat("detail {0}", "at detailed");
                // Flushed while the listener is still attached so that every write reaches the
                // StringWriter.
                listener.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
                // The level goes back to None and the listener is removed, so later tests write
                // nothing here.
                Log.CurrentLogLevel = TraceLogLevel.None;
            }
            string text = written.ToString();
            Assert.DoesNotContain("at none", text);
            Assert.Contains("error at info", text);
            Assert.DoesNotContain("detail at info", text);
            Assert.Contains("detail at detailed", text);
        }

        [Fact]
        public void TrialCountsItsDaysFromItsStartAndAnEarlierDateAddsNone()
        {
            using (Trial trial = new Trial { PathToEncSerialKey = @"Software\CYSAREN Software\TrialTest" })
            {
                // Deleting first, with a missing key allowed, starts each run with no trial key.
                Registry.CurrentUser.DeleteSubKeyTree(trial.PathToEncSerialKey, false);
                trial.Install();
                Assert.Equal(Trial.cTrialDays, trial.DaysLeft);
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(trial.PathToEncSerialKey))
                {
                    key.SetValue("TrialStart", System.DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd"));
                    Assert.Equal(Trial.cTrialDays - 10, trial.DaysLeft);
                    // A start date 5 days in the future gives the full trial and no more.
                    key.SetValue("TrialStart", System.DateTime.Today.AddDays(5).ToString("yyyy-MM-dd"));
                    Assert.Equal(Trial.cTrialDays, trial.DaysLeft);
                }
                // Without the flag, this delete throws if the key is already gone.
                Registry.CurrentUser.DeleteSubKeyTree(trial.PathToEncSerialKey);
            }
        }
    }
}
