// Stand-in for MMC 3.0: a node of the console's scope tree.
using System.Collections.ObjectModel;

namespace Microsoft.ManagementConsole
{
    /// <summary>The verbs the console offers for a node beside its own actions.</summary>
    [System.Flags]
    public enum StandardVerbs
    {
        None = 0,
        Properties = 1,
        Refresh = 2
    }

    public class ScopeNodeCollection : Collection<ScopeNode>
    {
        private readonly ScopeNode m_Owner;

        internal ScopeNodeCollection(ScopeNode owner)
        {
            m_Owner = owner;
        }

        protected override void InsertItem(int index, ScopeNode item)
        {
            item.Parent = m_Owner;
            base.InsertItem(index, item);
        }
    }

    /// <summary>A scope node: name, images, children, actions and views; the console calls its On… methods.</summary>
    public class ScopeNode
    {
        internal SnapIn m_SnapIn;

        /// <summary>hideExpandIcon: no expand mark is shown before the node has children.</summary>
        public ScopeNode(bool hideExpandIcon)
        {
            HideExpandIcon = hideExpandIcon;
            Children = new ScopeNodeCollection(this);
            ActionsPaneItems = new ActionsPaneItemCollection();
        }

        internal bool HideExpandIcon { get; }
        internal ScopeNode Parent { get; set; }

        public string DisplayName { get; set; }
        public int ImageIndex { get; set; }
        public int SelectedImageIndex { get; set; }
        public string HelpTopic { get; set; }
        public StandardVerbs EnabledStandardVerbs { get; set; }
        public ScopeNodeCollection Children { get; }
        public ActionsPaneItemCollection ActionsPaneItems { get; }
        public ViewDescriptionCollection ViewDescriptions { get; } = new ViewDescriptionCollection();

        public SnapIn SnapIn
        {
            get { return Parent != null ? Parent.SnapIn : m_SnapIn; }
        }

        /// <summary>Called for an action of this node that has no Triggered handler.</summary>
        protected internal virtual void OnAction(Action action, AsyncStatus status)
        {
        }

        /// <summary>Called once, when the node is first expanded or selected.</summary>
        protected internal virtual void OnExpand(AsyncStatus status)
        {
        }

        protected internal virtual void OnRefresh(AsyncStatus status)
        {
        }

        protected internal virtual void OnAddPropertyPages(PropertyPageCollection propertyPageCollection)
        {
        }
    }
}
