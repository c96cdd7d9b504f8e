// Stand-in for Add-in Express's ADXAddinModule: the base of an Office add-in module, its
// registration, its events, and the host side (connect, show controls, disconnect) that the
// Outlook window stand-in calls where Office would go through COM.
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AddinExpress.MSO
{
    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);

    public delegate void ADXError_EventHandler(ADXErrorEventArgs e);

    public class ADXErrorEventArgs : EventArgs
    {
        public ADXErrorEventArgs(Exception pError)
        {
            ADXError = pError;
        }

        public Exception ADXError { get; private set; }

        /// <summary>
        /// Left false, the module shows the error itself.
        /// </summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// An add-in module. Registration records it under
    /// Software\Microsoft\Office\Outlook\Addins\ProgId (HKLM for all users, else HKCU) with
    /// FriendlyName, Description, LoadBehavior 3 and the CodeBase and Class the host loads.
    /// </summary>
    public class ADXAddinModule : Component
    {
        const string cOutlookAddinsKey = @"Software\Microsoft\Office\Outlook\Addins";

        public ADXAddinModule()
        {
            CurrentInstance = this;
        }

        public static ADXAddinModule CurrentInstance { get; private set; }

        /// <summary>
        /// The host's Application object, from its connection on.
        /// </summary>
        public object HostApplication { get; private set; }

        public int HostMajorVersion { get; private set; }

        public string AddinName { get; set; }

        public bool RegisterForAllUsers { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        public event ADXEvents_EventHandler AddinInitialize;

        public event ADXEvents_EventHandler AddinFinalize;

        /// <summary>
        /// Raised for an exception thrown by a control's event handler.
        /// </summary>
        public event ADXError_EventHandler OnError;

        /// <summary>
        /// The container of the module's controls.
        /// </summary>
        public virtual IContainer GetContainer()
        {
            return null;
        }

        /// <summary>
        /// Called on unregistration; the controls here live only in the host's windows, so none
        /// stays behind in the host.
        /// </summary>
        public virtual void UninstallControls()
        {
        }

        public static void ADXRegister(Type t)
        {
            using (ADXAddinModule module = (ADXAddinModule)Activator.CreateInstance(t))
            {
                if ((module.SupportedApps & ADXOfficeHostApp.ohaOutlook) == 0)
                {
                    return;
                }
                RegistryKey hive = module.RegisterForAllUsers ? Registry.LocalMachine : Registry.CurrentUser;
                using (RegistryKey key = hive.CreateSubKey(cOutlookAddinsKey + @"\" + Marshal.GenerateProgIdForType(t)))
                {
                    key.SetValue("FriendlyName", module.AddinName ?? t.FullName);
                    key.SetValue("Description", module.AddinName ?? t.FullName);
                    key.SetValue("LoadBehavior", 3, RegistryValueKind.DWord);
                    key.SetValue("CodeBase", t.Assembly.Location);
                    key.SetValue("Class", t.FullName);
                }
            }
        }

        public static void ADXUnregister(Type t)
        {
            using (ADXAddinModule module = (ADXAddinModule)Activator.CreateInstance(t))
            {
                module.UninstallControls();
                RegistryKey hive = module.RegisterForAllUsers ? Registry.LocalMachine : Registry.CurrentUser;
                hive.DeleteSubKeyTree(cOutlookAddinsKey + @"\" + Marshal.GenerateProgIdForType(t), false);
            }
        }

        #region Host side

        /// <summary>
        /// The host has loaded the module: AddinInitialize runs with HostApplication set.
        /// </summary>
        public void OnConnection(object pApplication, int pHostMajorVersion)
        {
            HostApplication = pApplication;
            HostMajorVersion = pHostMajorVersion;
            if (AddinInitialize != null)
            {
                AddinInitialize(this, EventArgs.Empty);
            }
        }

        public void OnDisconnection()
        {
            if (AddinFinalize != null)
            {
                AddinFinalize(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Adds the module's controls to a host window: ribbon tabs (explorer from Outlook 2010,
        /// mail inspector from 2007), explorer command bars (before 2010, or UseForRibbon) and
        /// the mail list's context menu (command-bar menus before 2010, ribbon ones after).
        /// </summary>
        public void AddControls(bool pExplorer, TabControl pRibbon, Control pCommandBars, ContextMenuStrip pItemMenu)
        {
            IContainer container = GetContainer();
            if (container == null)
            {
                return;
            }
            ADXRibbons ribbon = pExplorer ? ADXRibbons.msrOutlookExplorer : ADXRibbons.msrOutlookMailRead;
            if (HostMajorVersion >= (pExplorer ? 14 : 12))
            {
                foreach (ADXRibbonTab tab in container.Components.OfType<ADXRibbonTab>().Where(c => (c.Ribbons & ribbon) != 0))
                {
                    pRibbon.TabPages.Add(HostControls.CreateTab(this, tab, ribbon));
                }
            }
            if (!pExplorer)
            {
                return;
            }
            foreach (ADXOlExplorerCommandBar bar in container.Components.OfType<ADXOlExplorerCommandBar>().Where(c => HostMajorVersion < 14 || c.UseForRibbon))
            {
                ToolStrip strip = new ToolStrip { Dock = DockStyle.Top, Text = bar.CommandBarName };
                HostControls.AddButtons(this, strip.Items, bar.Controls, false);
                pCommandBars.Controls.Add(strip);
            }
            if (HostMajorVersion < 14)
            {
                foreach (ADXContextMenu menu in container.Components.OfType<ADXContextMenu>())
                {
                    HostControls.AddButtons(this, pItemMenu.Items, menu.Controls, true);
                }
            }
            else
            {
                foreach (ADXRibbonContextMenu menu in container.Components.OfType<ADXRibbonContextMenu>().Where(c => (c.Ribbons & ribbon) != 0))
                {
                    HostControls.AddRibbonItems(this, pItemMenu.Items, menu.Controls, ribbon, true);
                }
            }
        }

        /// <summary>
        /// Runs a control's event handler; an exception goes to OnError, or to a message box.
        /// </summary>
        internal void Run(Action pHandler)
        {
            try
            {
                pHandler();
            }
            catch (Exception ex)
            {
                ADXErrorEventArgs args = new ADXErrorEventArgs(ex);
                if (OnError != null)
                {
                    OnError(args);
                }
                if (!args.Handled)
                {
                    MessageBox.Show(ex.ToString(), AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #endregion
    }
}
