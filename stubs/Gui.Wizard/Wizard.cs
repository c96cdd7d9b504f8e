// Stand-in for the Gui.Wizard control library: a wizard control (pages over Back, Next/Finish and
// Cancel buttons) with the members that the installer's InstallForm and its designer code call.
// Written from those calls.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Gui.Wizard
{
    public delegate void PageEventHandler(object sender, PageEventArgs e);

    /// <summary>
    /// The page a wizard is going to; a CloseFromNext handler sets Page to go elsewhere (to the
    /// page that closes, to stay on it).
    /// </summary>
    public class PageEventArgs : EventArgs
    {
        private readonly PageCollection m_Pages;
        private int m_Index;

        public PageEventArgs(int index, PageCollection pages)
        {
            m_Index = index;
            m_Pages = pages;
        }

        /// <summary>
        /// Null past the last page.
        /// </summary>
        public WizardPage Page
        {
            get { return m_Index >= 0 && m_Index < m_Pages.Count ? m_Pages[m_Index] : null; }
            set { m_Index = m_Pages.IndexOf(value); }
        }
    }

    /// <summary>
    /// The pages of a wizard in their order.
    /// </summary>
    public class PageCollection : Collection<WizardPage>
    {
        public void AddRange(WizardPage[] pages)
        {
            foreach (WizardPage page in pages)
            {
                Add(page);
            }
        }
    }

    /// <summary>
    /// A page of a wizard; a finish page's Next button reads Finish.
    /// </summary>
    public class WizardPage : Panel
    {
        public bool IsFinishPage { get; set; }

        /// <summary>
        /// The page is shown by Next (or NextTo).
        /// </summary>
        public event EventHandler ShowFromNext;

        /// <summary>
        /// The page is shown by Back.
        /// </summary>
        public event EventHandler ShowFromBack;

        /// <summary>
        /// The page is left by Next (or NextTo); Finish on a finish page too.
        /// </summary>
        public event PageEventHandler CloseFromNext;

        internal void OnShowFromNext(Wizard wizard)
        {
            ShowFromNext?.Invoke(wizard, EventArgs.Empty);
        }

        internal void OnShowFromBack(Wizard wizard)
        {
            ShowFromBack?.Invoke(wizard, EventArgs.Empty);
        }

        internal void OnCloseFromNext(Wizard wizard, PageEventArgs e)
        {
            CloseFromNext?.Invoke(wizard, e);
        }
    }

    /// <summary>
    /// Shows one of its Pages at a time, the first one when it is loaded. Showing a page enables
    /// Next, and Back where a page is before it; its handlers may then change that.
    /// </summary>
    public class Wizard : UserControl
    {
        private readonly Button m_Back = new Button { Text = "< Back" };
        private readonly Button m_Next = new Button { Text = "Next >" };
        private readonly Button m_Cancel = new Button { Text = "Cancel" };
        private WizardPage m_Page;

        public Wizard()
        {
            m_Back.Click += (sender, e) => Back();
            m_Next.Click += (sender, e) => Next();
            m_Cancel.Click += (sender, e) => FindForm()?.Close();
            Controls.AddRange(new Control[] { m_Back, m_Next, m_Cancel });
        }

        public PageCollection Pages { get; } = new PageCollection();

        public bool BackEnabled
        {
            get { return m_Back.Enabled; }
            set { m_Back.Enabled = value; }
        }

        public bool NextEnabled
        {
            get { return m_Next.Enabled; }
            set { m_Next.Enabled = value; }
        }

        public bool CancelEnabled
        {
            get { return m_Cancel.Enabled; }
            set { m_Cancel.Enabled = value; }
        }

        /// <summary>
        /// Leaves the page for the one after it.
        /// </summary>
        public void Next()
        {
            MoveNext(Pages.IndexOf(m_Page) + 1);
        }

        /// <summary>
        /// Leaves the page for the given one, as Next does.
        /// </summary>
        public void NextTo(WizardPage page)
        {
            MoveNext(Pages.IndexOf(page));
        }

        /// <summary>
        /// Goes back to the page before this one.
        /// </summary>
        public void Back()
        {
            int index = Pages.IndexOf(m_Page) - 1;
            if (index >= 0)
            {
                Activate(Pages[index]);
                m_Page.OnShowFromBack(this);
            }
        }

        private void MoveNext(int index)
        {
            var e = new PageEventArgs(index, Pages);
            m_Page?.OnCloseFromNext(this, e);
            if (e.Page != null && e.Page != m_Page)
            {
                Activate(e.Page);
                m_Page.OnShowFromNext(this);
            }
        }

        private void Activate(WizardPage page)
        {
            m_Page = page;
            foreach (Control control in Controls)
            {
                control.Visible = !(control is WizardPage) || control == page;
            }
            NextEnabled = true;
            BackEnabled = Pages.IndexOf(page) > 0;
            m_Next.Text = page.IsFinishPage ? "Finish" : "Next >";
            PerformLayout();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (m_Page == null && Pages.Count > 0)
            {
                Activate(Pages[0]);
            }
        }

        /// <summary>
        /// The pages fill the control above the buttons' row.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int top = ClientSize.Height - 40;
            m_Cancel.Location = new Point(ClientSize.Width - 87, top + 9);
            m_Next.Location = new Point(ClientSize.Width - 172, top + 9);
            m_Back.Location = new Point(ClientSize.Width - 250, top + 9);
            foreach (Control control in Controls)
            {
                if (control is WizardPage)
                {
                    control.Bounds = new Rectangle(0, 0, ClientSize.Width, top);
                }
            }
        }
    }
}
