using System;
using System.ComponentModel;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox.MMC3;
using Microsoft.ManagementConsole;

namespace Cysaren.ExchangeServerToolbox.Controls
{
    /// <summary>
    /// Base of the pages shown in an ESTViewFormHost: the pages put their controls into ContentPanel;
    /// status and progress go to the console through the page's scope node.
    /// </summary>
    public class ESTUserControlBase : UserControl, IFormViewControl
    {
        protected Panel ContentPanel;
        protected ToolTip toolTip1;
        private IContainer components;
        private BaseScopeNode m_ScopeNode;
        private bool m_Shown;

        /// <summary>
        /// Raised once, when the page is first shown.
        /// </summary>
        public event EventHandler ShownfirstTime;

        public ESTUserControlBase()
        {
            components = new Container();
            toolTip1 = new ToolTip(components);
            ContentPanel = new Panel();
            ContentPanel.Dock = DockStyle.Fill;
            ContentPanel.Name = "ContentPanel";
            Controls.Add(ContentPanel);
            // The settings every page binds to.
            Cysaren.Utils.ReflectionUtils.Settings = Settings.Default;
        }

        public bool IsInDesignMode
        {
            get { return DesignMode || LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        /// <summary>
        /// The console hands the view before it initializes it; its scope node shows status and progress.
        /// </summary>
        public void Initialize(FormView view)
        {
            m_ScopeNode = view.ScopeNode as BaseScopeNode;
            if (m_ScopeNode != null)
                m_ScopeNode.ESTControl = this;
        }

        /// <summary>
        /// The page is first shown (Mono raises no VisibleChanged for a page added to the shown console).
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!m_Shown)
            {
                m_Shown = true;
                if (ShownfirstTime != null)
                    ShownfirstTime(this, EventArgs.Empty);
            }
        }

        public void HandleException(Exception ex)
        {
            EurekaLogSystem.ExceptionHandler.HandleException(ex);
        }

        public void PostStatusMessage(string pTitle, string pStatus)
        {
            if (m_ScopeNode != null)
                m_ScopeNode.SetStatusBar(pTitle, pStatus);
        }

        public void StartProgressBar(string pTitle, string pStatus, int pMaxSteps)
        {
            if (m_ScopeNode != null)
                m_ScopeNode.StartProgressBar(pTitle, pStatus, pMaxSteps);
        }

        public void SetCurrentStep(int pCurrentStep, string pNewStatus)
        {
            if (m_ScopeNode != null)
                m_ScopeNode.SetCurrentStep(pCurrentStep, pNewStatus);
        }

        public void StopProgressBar(string pStatus, bool pSuccess)
        {
            if (m_ScopeNode != null)
                m_ScopeNode.StopProgressBar(pStatus, pSuccess);
        }

        public bool IsProgressRunning()
        {
            return m_ScopeNode != null && m_ScopeNode.IsProgressbarRunning();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
