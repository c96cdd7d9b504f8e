// Stand-in for Add-in Express's command-bar controls: the Outlook explorer toolbar, the
// context menu and their buttons (shown by Outlook before 2010).
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    [Flags]
    public enum ADXOfficeHostApp
    {
        ohaOutlook = 8
    }

    public enum ADXMsoButtonStyle
    {
        adxMsoButtonIconAndCaption = 3
    }

    public delegate void ADXClick_EventHandler(object sender);

    public class ADXBaseControlCollection : Collection<ADXCommandBarButton>
    {
    }

    /// <summary>
    /// Base of the command bars: a named bar of buttons; Temporary ones are not kept by the host.
    /// </summary>
    public class ADXCommandBar : Component
    {
        public ADXCommandBar(IContainer container)
        {
            container.Add(this);
            Controls = new ADXBaseControlCollection();
        }

        public string CommandBarName { get; set; }

        public string CommandBarTag { get; set; }

        public ADXBaseControlCollection Controls { get; private set; }

        public bool Temporary { get; set; }

        public int UpdateCounter { get; set; }

        /// <summary>
        /// Also shown where the host has a ribbon.
        /// </summary>
        public bool UseForRibbon { get; set; }
    }

    public class ADXOlExplorerCommandBar : ADXCommandBar
    {
        public ADXOlExplorerCommandBar(IContainer container) : base(container)
        {
            FolderNames = new StringCollection();
        }

        public StringCollection FolderNames { get; private set; }
    }

    public class ADXContextMenu : ADXCommandBar
    {
        public ADXContextMenu(IContainer container) : base(container) { }

        public ADXOfficeHostApp SupportedApp { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }
    }

    public class ADXCommandBarButton : Component, IHostButton
    {
        public ADXCommandBarButton(IContainer container)
        {
            container.Add(this);
        }

        public event ADXClick_EventHandler Click;

        public string Caption { get; set; }

        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Index into ImageList; -1 for none.
        /// </summary>
        public int Image { get; set; } = -1;

        public ImageList ImageList { get; set; }

        public Color ImageTransparentColor { get; set; }

        public ADXMsoButtonStyle Style { get; set; }

        public string ControlTag { get; set; }

        /// <summary>
        /// A separator comes before the button.
        /// </summary>
        public bool BeginGroup { get; set; }

        public int AfterID { get; set; }

        public int Id { get; set; }

        public bool Temporary { get; set; }

        public int UpdateCounter { get; set; }

        void IHostButton.DoClick()
        {
            Click?.Invoke(this);
        }
    }
}
