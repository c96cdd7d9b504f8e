// Part of the Add-in Express stand-in: shows the module's controls as WinForms tool strips and
// menu items in the Outlook window stand-in, kept in step with Enabled and Image.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    /// <summary>
    /// A ribbon or command-bar button as the host shows it.
    /// </summary>
    internal interface IHostButton
    {
        string Caption { get; }

        bool Enabled { get; }

        int Image { get; }

        ImageList ImageList { get; }

        void DoClick();
    }

    internal static class HostControls
    {
        private static readonly Dictionary<ToolStripItem, IHostButton> s_Items = new Dictionary<ToolStripItem, IHostButton>();
        private static Timer s_Timer;

        /// <summary>
        /// A ribbon tab as a tab page: each group's caption, then its buttons.
        /// </summary>
        internal static TabPage CreateTab(ADXAddinModule pModule, ADXRibbonTab pTab, ADXRibbons pRibbon)
        {
            ToolStrip strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden };
            foreach (ADXRibbonControl group in pTab.Controls.Where(c => (c.Ribbons & pRibbon) != 0))
            {
                if (strip.Items.Count > 0)
                {
                    strip.Items.Add(new ToolStripSeparator());
                }
                strip.Items.Add(new ToolStripLabel(group.Caption));
                AddRibbonItems(pModule, strip.Items, group.Controls, pRibbon, false);
            }
            TabPage page = new TabPage(pTab.Caption);
            page.Controls.Add(strip);
            return page;
        }

        internal static void AddRibbonItems(ADXAddinModule pModule, ToolStripItemCollection pItems, IEnumerable<ADXRibbonControl> pControls, ADXRibbons pRibbon, bool pMenu)
        {
            foreach (ADXRibbonControl control in pControls.Where(c => (c.Ribbons & pRibbon) != 0))
            {
                ADXRibbonButton button = control as ADXRibbonButton;
                if (button == null)
                {
                    // This stub shows every ribbon control that is not a button as a plain
                    // separator, so check boxes, menus and drop-downs lose their caption and
                    // behaviour. Add-in Express, unlike this stub, hands them to Office to be
                    // shown as their own controls.
                    pItems.Add(new ToolStripSeparator());
                    continue;
                }
                ToolStripItem item = CreateItem(pModule, button, pMenu);
                if (button.Size == ADXRibbonXControlSize.RibbonXControlSizeLarge)
                {
                    item.TextImageRelation = TextImageRelation.ImageAboveText;
                }
                pItems.Add(item);
            }
        }

        internal static void AddButtons(ADXAddinModule pModule, ToolStripItemCollection pItems, IEnumerable<ADXCommandBarButton> pButtons, bool pMenu)
        {
            foreach (ADXCommandBarButton button in pButtons)
            {
                if (button.BeginGroup && pItems.Count > 0)
                {
                    pItems.Add(new ToolStripSeparator());
                }
                pItems.Add(CreateItem(pModule, button, pMenu));
            }
        }

        /// <summary>
        /// A clicked item runs the button's handler through the module. The items follow their
        /// buttons' Caption, Enabled and Image, which the add-in may set from any thread.
        /// </summary>
        private static ToolStripItem CreateItem(ADXAddinModule pModule, IHostButton pButton, bool pMenu)
        {
            ToolStripItem item = pMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            item.ImageScaling = ToolStripItemImageScaling.None;
            item.Click += delegate { pModule.Run(pButton.DoClick); };
            Update(item, pButton);
            s_Items.Add(item, pButton);
            item.Disposed += delegate { s_Items.Remove(item); };
            if (s_Timer == null)
            {
                s_Timer = new Timer { Interval = 200 };
                s_Timer.Tick += delegate
                {
                    foreach (KeyValuePair<ToolStripItem, IHostButton> shown in s_Items)
                    {
                        Update(shown.Key, shown.Value);
                    }
                };
                s_Timer.Start();
            }
            return item;
        }

        private static void Update(ToolStripItem pItem, IHostButton pButton)
        {
            if (pItem.Text != pButton.Caption)
            {
                pItem.Text = pButton.Caption;
            }
            if (pItem.Enabled != pButton.Enabled)
            {
                pItem.Enabled = pButton.Enabled;
            }
            if (!Equals(pItem.Tag, pButton.Image))
            {
                ImageList images = pButton.ImageList;
                pItem.Tag = pButton.Image;
                pItem.Image = images != null && pButton.Image >= 0 && pButton.Image < images.Images.Count ? images.Images[pButton.Image] : null;
            }
        }
    }
}
