using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Cysaren.Data;

namespace Cysaren.Forms
{
    /// <summary>
    /// A modal window that shows a worker's progress and texts and lets the user cancel it. Finish
    /// closes it, unless an error occurred: then it stays open until the user closes it.
    /// </summary>
    public class ProgressWindow : Form, IProgressCallback
    {
        private readonly ProgressBar m_ProgressBar = new ProgressBar { Dock = DockStyle.Top };
        private readonly TextBox m_TextBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        private readonly Button m_Button = new Button { Dock = DockStyle.Bottom, Text = "Cancel" };
        private readonly ManualResetEvent m_Shown = new ManualResetEvent(false);
        private volatile bool m_Aborting;
        private bool m_ErrorOccured;
        private bool m_Finished;

        public ProgressWindow()
        {
            ClientSize = new Size(420, 220);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            Controls.AddRange(new Control[] { m_TextBox, m_ProgressBar, m_Button });
            m_Button.Click += (sender, e) => Close();
        }

        /// <summary>
        /// Whether SetText adds its text below the earlier ones (true) or replaces them.
        /// </summary>
        public bool AppendText { get; set; }

        /// <summary>
        /// The object the worker handed over last through SetCustomObject.
        /// </summary>
        public object CustomObject { get; private set; }

        /// <summary>
        /// Raised on the worker's thread each time it hands over an object.
        /// </summary>
        public event EventHandler<ObjectEventArgs> CustomObjectChanged;

        public bool IsAborting
        {
            get { return m_Aborting; }
        }

        public void Begin(int pMinimum, int pMaximum)
        {
            Post(() =>
            {
                m_ProgressBar.Minimum = pMinimum;
                m_ProgressBar.Maximum = pMaximum;
                m_ProgressBar.Value = pMinimum;
            });
        }

        public void Increment(int pValue)
        {
            Post(() => m_ProgressBar.Value = Math.Min(m_ProgressBar.Maximum, m_ProgressBar.Value + pValue));
        }

        public void SetText(string pText)
        {
            SetText(pText, AppendText);
        }

        public void SetText(string pText, bool pAppend)
        {
            Post(() =>
            {
                if (pAppend)
                    m_TextBox.AppendText(pText + Environment.NewLine);
                else
                    m_TextBox.Text = pText;
            });
        }

        public void SetCustomObject(object pCustomObject)
        {
            CustomObject = pCustomObject;
            EventHandler<ObjectEventArgs> handler = CustomObjectChanged;
            if (handler != null)
                handler(this, new ObjectEventArgs(pCustomObject));
        }

        public void ErrorOccured()
        {
            Post(() => m_ErrorOccured = true);
        }

        public void Finish()
        {
            Post(() =>
            {
                m_Finished = true;
                m_Button.Text = "Close";
                if (!m_ErrorOccured)
                    Close();
            });
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            m_Shown.Set();
        }

        /// <summary>
        /// Before the worker has finished, closing only asks it to stop; Finish closes the window.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!m_Finished)
            {
                m_Aborting = true;
                m_Button.Enabled = false;
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Runs pAction on the window's thread, once the window is shown.
        /// </summary>
        private void Post(MethodInvoker pAction)
        {
            m_Shown.WaitOne();
            BeginInvoke(pAction);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_Shown.Close();
            base.Dispose(disposing);
        }
    }
}
