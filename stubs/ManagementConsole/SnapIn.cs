// Stand-in for MMC 3.0: the snap-in base class, created and driven by the console window.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole
{
    /// <summary>The 16x16 images that scope nodes and actions refer to by index.</summary>
    public class SnapInImageList : Collection<Image>
    {
    }

    /// <summary>A snap-in: its images, its scope tree and the console's calls into it.</summary>
    public abstract class SnapIn
    {
        private ScopeNode m_RootNode;

        public SnapInImageList SmallImages { get; } = new SnapInImageList();

        public ScopeNode RootNode
        {
            get { return m_RootNode; }
            set { m_RootNode = value; value.m_SnapIn = this; }
        }

        /// <summary>When set, the console asks to save the .msc file on close.</summary>
        public bool IsModified { get; set; }

        /// <summary>Runs the method on the console's thread, without waiting.</summary>
        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            return ConsoleWindow.Current.BeginInvoke(method, args);
        }

        protected internal virtual void OnInitialize()
        {
        }

        /// <summary>The data stored in the .msc file when the console is saved.</summary>
        protected internal virtual byte[] OnSaveCustomData(SyncStatus status)
        {
            return null;
        }

        protected internal virtual void OnShutdown(AsyncStatus status)
        {
        }
    }
}
