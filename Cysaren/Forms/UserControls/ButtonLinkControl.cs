/*
 * Pairs a picture box docked left with a link label filling the rest. A click on either goes to
 * OnLinkClicked, which raises LinkClicked only while the control is enabled. The Image and Text
 * properties read and write the picture box and the label directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cysaren.Forms.UserControls
{
    /// <summary>
    /// A link with an image before it; a click on either raises LinkClicked.
    /// </summary>
    public class ButtonLinkControl : UserControl
    {
        private readonly PictureBox m_PictureBox = new PictureBox { Dock = DockStyle.Left, SizeMode = PictureBoxSizeMode.CenterImage, Width = 20, Cursor = Cursors.Hand };
        private readonly LinkLabel m_LinkLabel = new LinkLabel { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };

        public ButtonLinkControl()
        {
            // The Fill label is added first so that the Left-docked picture box, added after it,
            // is laid out first and the label takes the remaining space.
            Controls.Add(m_LinkLabel);
            Controls.Add(m_PictureBox);
            m_LinkLabel.LinkClicked += (sender, e) => OnLinkClicked(e);
            // A click on the image passes on the label's first link, or null when the label has no
            // links.
            m_PictureBox.Click += (sender, e) => OnLinkClicked(new LinkLabelLinkClickedEventArgs(m_LinkLabel.Links.Count > 0 ? m_LinkLabel.Links[0] : null));
        }

        public event LinkLabelLinkClickedEventHandler LinkClicked;

        public Image Image
        {
            get { return m_PictureBox.Image; }
            set { m_PictureBox.Image = value; }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return m_LinkLabel.Text; }
            set { m_LinkLabel.Text = value; }
        }

        protected virtual void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            // Nothing is raised while the control is disabled or has no subscribers.
            if (Enabled && LinkClicked != null)
                LinkClicked(this, e);
        }
    }
}
