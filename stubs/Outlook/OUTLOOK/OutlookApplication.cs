// Stand-in for Outlook's Application and MAPI NameSpace objects, and for its loading of the
// registered COM add-ins (Software\Microsoft\Office\Outlook\Addins in HKLM and HKCU).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Win32;
using Ms = Microsoft.Office.Interop.Outlook;

namespace Outlook
{
    /// <summary>
    /// The running Outlook: its mailbox, its windows and its add-ins. The mailbox folder's full path
    /// is the session's MAPIOBJECT.
    /// </summary>
    class OutlookApplication : Ms.Application, Ms.NameSpace, IMessageFilter
    {
        const string cAddinsKey = @"Software\Microsoft\Office\Outlook\Addins";

        private readonly List<ADXAddinModule> m_Addins = new List<ADXAddinModule>();
        private Form m_ActiveWindow;

        public OutlookApplication(string pMailbox, string pServer, int pVersion)
        {
            Mailbox = pMailbox;
            ExchangeMailboxServerName = pServer;
            Version = pVersion;
            Explorer = new ExplorerForm(this);
            System.Windows.Forms.Application.AddMessageFilter(this);
        }

        public string Mailbox { get; private set; }

        public int Version { get; private set; }

        public ExplorerForm Explorer { get; private set; }

        public string ExchangeMailboxServerName { get; private set; }

        public object MAPIOBJECT
        {
            get { return Mailbox; }
        }

        public Ms.Application Application
        {
            get { return this; }
        }

        public Ms.NameSpace Session
        {
            get { return this; }
        }

        public Ms.Explorer ActiveExplorer()
        {
            return Explorer;
        }

        public object ActiveWindow()
        {
            return m_ActiveWindow ?? Explorer;
        }

        public Ms.NameSpace GetNamespace(string Type)
        {
            return this;
        }

        /// <summary>
        /// Creates and connects each add-in registered with LoadBehavior 3, then shows its
        /// controls in the explorer.
        /// </summary>
        public void LoadAddins()
        {
            foreach (RegistryKey hive in new[] { Registry.LocalMachine, Registry.CurrentUser })
            {
                using (RegistryKey addins = hive.OpenSubKey(cAddinsKey))
                {
                    foreach (string progId in addins == null ? new string[0] : addins.GetSubKeyNames())
                    {
                        using (RegistryKey key = addins.OpenSubKey(progId))
                        {
                            if (Convert.ToInt32(key.GetValue("LoadBehavior", 0)) != 3)
                            {
                                continue;
                            }
                            try
                            {
                                ADXAddinModule module = (ADXAddinModule)Assembly.LoadFrom((string)key.GetValue("CodeBase")).CreateInstance((string)key.GetValue("Class"));
                                module.OnConnection(this, Version);
                                m_Addins.Add(module);
                                Explorer.AddControls(module);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("The add-in " + progId + " could not be loaded:" + Environment.NewLine + ex, "Outlook", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
            }
        }

        public void UnloadAddins()
        {
            foreach (ADXAddinModule module in m_Addins)
            {
                module.OnDisconnection();
            }
        }

        /// <summary>
        /// Opens a mail in an inspector window with the add-ins' mail-read ribbon.
        /// </summary>
        public void Open(Mail pMail)
        {
            InspectorForm inspector = new InspectorForm(pMail);
            foreach (ADXAddinModule module in m_Addins)
            {
                module.AddControls(false, inspector.Ribbon, null, null);
            }
            inspector.FormClosed += delegate
            {
                if (m_ActiveWindow == inspector)
                {
                    m_ActiveWindow = null;
                }
            };
            m_ActiveWindow = inspector;
            inspector.Show();
        }

        /// <summary>
        /// A click or key press in an Outlook window makes it the active window, with or without
        /// a window manager.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            const int WM_KEYDOWN = 0x0100, WM_LBUTTONDOWN = 0x0201, WM_RBUTTONDOWN = 0x0204;
            if (m.Msg == WM_KEYDOWN || m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN)
            {
                Control control = Control.FromHandle(m.HWnd);
                Form window = control == null ? null : control.FindForm();
                if (window is ExplorerForm || window is InspectorForm)
                {
                    m_ActiveWindow = window;
                }
            }
            return false;
        }
    }
}
