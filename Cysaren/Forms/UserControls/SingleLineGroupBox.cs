/*
 * Draws a group box either as the stock frame or, when DefaultGroupboxDraw is false, as its title
 * with a horizontal line at the title's vertical middle. Each setter stores its value and calls
 * Invalidate, so a change shows on the next paint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Cysaren.Forms.UserControls
{
    /// <summary>
    /// A group box drawn as its title followed by one line, instead of a frame (unless
    /// DefaultGroupboxDraw is set). LeadingLineLength pixels of the line come before the title.
    /// </summary>
    public class SingleLineGroupBox : GroupBox
    {
        private bool m_DefaultGroupboxDraw = true;
        private int m_LeadingLineLength;
        private Color m_LineColor = SystemColors.ControlDark;
        private Color m_TitleColor = SystemColors.ControlText;
        private Font m_TitleFont;

        public SingleLineGroupBox()
        {
            // ResizeRedraw repaints the whole box on resize, so the trailing line reaches the new
            // width; double buffering limits flicker.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public bool DefaultGroupboxDraw
        {
            get { return m_DefaultGroupboxDraw; }
            set { m_DefaultGroupboxDraw = value; Invalidate(); }
        }

        public int LeadingLineLength
        {
            get { return m_LeadingLineLength; }
            set { m_LeadingLineLength = value; Invalidate(); }
        }

        public Color LineColor
        {
            get { return m_LineColor; }
            set { m_LineColor = value; Invalidate(); }
        }

        public Color TitleColor
        {
            get { return m_TitleColor; }
            set { m_TitleColor = value; Invalidate(); }
        }

        /// <summary>
        /// The font of the title; the control's Font when not set.
        /// </summary>
        public Font TitleFont
        {
            // Setting null makes the title follow the control's Font again.
            get { return m_TitleFont ?? Font; }
            set { m_TitleFont = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_DefaultGroupboxDraw)
            {
                base.OnPaint(e);
                return;
            }
            Size title = TextRenderer.MeasureText(e.Graphics, Text, TitleFont);
            // A title measured 16 pixels high puts both lines at y 8.
            int middle = title.Height / 2;
            TextRenderer.DrawText(e.Graphics, Text, TitleFont, new Point(m_LeadingLineLength, 0), m_TitleColor);
            using (Pen pen = new Pen(m_LineColor))
            {
                // With length 0 there is no leading line, and the title starts at x 0.
                if (m_LeadingLineLength > 0)
                    e.Graphics.DrawLine(pen, 0, middle, m_LeadingLineLength - 2, middle);
                // Two-pixel gaps keep lines off the title: with LeadingLineLength 10 and title
                // width 50, the leading line spans 0 to 8 and the trailing line starts at 62.
                e.Graphics.DrawLine(pen, m_LeadingLineLength + title.Width + 2, middle, Width, middle);
            }
        }
    }
}
