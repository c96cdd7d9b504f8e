using System.Drawing;
using System.Windows.Forms;

namespace Cysaren.ExchangeServerToolbox.MMC3.NodeControls
{
    /// <summary>
    /// A label that shows its image on the left and its text, wrapped, beside it.
    /// </summary>
    public class ImageLabel : Label
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            int left = 0;
            if (Image != null)
            {
                e.Graphics.DrawImage(Image, 0, 0, Image.Width, Image.Height);
                left = Image.Width + 4;
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(left, 0, Width - left, Height), ForeColor, TextFormatFlags.WordBreak);
        }
    }
}
