using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cysaren.Forms
{
    /// <summary>
    /// A combo box whose drop-down can widen to its longest entry and that can be drawn flat with a border.
    /// </summary>
    public class CysarenComboBox : ComboBox
    {
        private const int WM_PAINT = 0x000F;
        private bool m_FlatStyleBordered;

        /// <summary>
        /// When set, the drop-down opens as wide as the longest entry needs.
        /// </summary>
        public bool DropDownWidthAutoAdjust { get; set; }

        /// <summary>
        /// When set, the box is drawn flat with a one pixel border.
        /// </summary>
        public bool FlatStyleBordered
        {
            get { return m_FlatStyleBordered; }
            set
            {
                m_FlatStyleBordered = value;
                FlatStyle = value ? FlatStyle.Flat : FlatStyle.Standard;
                Invalidate();
            }
        }

        protected override void OnDropDown(EventArgs e)
        {
            if (DropDownWidthAutoAdjust)
            {
                int width = Width;
                foreach (object item in Items)
                    width = Math.Max(width, TextRenderer.MeasureText(GetItemText(item), Font).Width + SystemInformation.VerticalScrollBarWidth);
                DropDownWidth = width;
            }
            base.OnDropDown(e);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT && m_FlatStyleBordered)
            {
                using (Graphics graphics = CreateGraphics())
                    ControlPaint.DrawBorder(graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
        }
    }
}
