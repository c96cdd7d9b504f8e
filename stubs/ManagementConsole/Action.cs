// Stand-in for MMC 3.0: the items of a scope node's actions pane.
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole
{
    public class ActionsPaneItemCollection : Collection<ActionsPaneItem>
    {
    }

    /// <summary>An entry of the actions pane; Item is what the console shows for it.</summary>
    public abstract class ActionsPaneItem
    {
        internal readonly ToolStripItem Item;

        internal ActionsPaneItem(ToolStripItem item)
        {
            Item = item;
        }
    }

    public class ActionSeparator : ActionsPaneItem
    {
        public ActionSeparator()
            : base(new ToolStripSeparator())
        {
        }
    }

    public class ActionEventArgs : EventArgs
    {
        internal ActionEventArgs()
        {
        }
    }

    /// <summary>An action: raises Triggered when chosen, or else calls OnAction of its node (the selected one).</summary>
    public class Action : ActionsPaneItem
    {
        public delegate void ActionEventHandler(object sender, ActionEventArgs e);

        public event ActionEventHandler Triggered;

        public Action(string displayName, string description, int imageIndex)
            : this(displayName, description, imageIndex, null)
        {
        }

        public Action(string displayName, string description, int imageIndex, object tag)
            : base(new ToolStripButton(displayName) { ToolTipText = description })
        {
            ImageIndex = imageIndex;
            Tag = tag;
            Item.Click += delegate { ConsoleWindow.Guard(Trigger); };
        }

        public int ImageIndex { get; set; }
        public object Tag { get; set; }

        private bool m_Enabled = true;

        public bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = Item.Enabled = value; }
        }

        internal void Trigger()
        {
            if (Triggered != null)
                Triggered(this, new ActionEventArgs());
            else
                ConsoleWindow.Current.SelectedNode.OnAction(this, new AsyncStatus());
        }
    }
}
