// Stand-in for Add-in Express's ribbon controls: tabs, groups, buttons, separators and ribbon
// context menus, as the module's designer code sets them up.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    /// <summary>
    /// The ribbons (host windows) a control appears in.
    /// </summary>
    [Flags]
    public enum ADXRibbons
    {
        msrOutlookMailRead = 1,
        msrOutlookExplorer = 2
    }

    public enum ADXRibbonXControlSize
    {
        RibbonXControlSizeLarge = 1
    }

    /// <summary>
    /// The control a ribbon callback comes from.
    /// </summary>
    public interface IRibbonControl
    {
        string Id { get; }
    }

    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);

    /// <summary>
    /// Base of the ribbon controls; tabs, groups and menus hold their children in Controls.
    /// </summary>
    public class ADXRibbonControl : Component
    {
        public ADXRibbonControl(IContainer container)
        {
            container.Add(this);
            Controls = new Collection<ADXRibbonControl>();
        }

        public string Caption { get; set; }

        public string Id { get; set; }

        public ADXRibbons Ribbons { get; set; }

        public Color ImageTransparentColor { get; set; }

        public Collection<ADXRibbonControl> Controls { get; private set; }
    }

    public class ADXRibbonTab : ADXRibbonControl
    {
        public ADXRibbonTab(IContainer container) : base(container) { }
    }

    public class ADXRibbonGroup : ADXRibbonControl
    {
        public ADXRibbonGroup(IContainer container) : base(container) { }
    }

    public class ADXRibbonMenuSeparator : ADXRibbonControl
    {
        public ADXRibbonMenuSeparator(IContainer container) : base(container) { }
    }

    /// <summary>
    /// Controls added to the host's context menus named in ContextMenuNames.
    /// </summary>
    public class ADXRibbonContextMenu : ADXRibbonControl
    {
        public ADXRibbonContextMenu(IContainer container) : base(container)
        {
            ContextMenuNames = new StringCollection();
        }

        public StringCollection ContextMenuNames { get; private set; }
    }

    public class ADXRibbonButton : ADXRibbonControl, IRibbonControl, IHostButton
    {
        public ADXRibbonButton(IContainer container) : base(container) { }

        public event ADXRibbonOnAction_EventHandler OnClick;

        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Index into ImageList; -1 for none.
        /// </summary>
        public int Image { get; set; } = -1;

        public ImageList ImageList { get; set; }

        public ADXRibbonXControlSize Size { get; set; }

        void IHostButton.DoClick()
        {
            OnClick?.Invoke(this, this, false);
        }
    }
}
