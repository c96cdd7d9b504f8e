using System.Drawing;
using System.Windows.Forms;

namespace Cysaren.Forms
{
    /// <summary>
    /// A combo box entry shown as an image followed by its text, for owner drawn combo boxes.
    /// </summary>
    public class ImageComboBoxItem
    {
        public ImageComboBoxItem(string pText, Image pImage)
        {
            Text = pText;
            Image = pImage;
        }

        public string Text { get; private set; }

        public Image Image { get; private set; }

        /// <summary>
        /// Draws this item into the bounds of pEventArgs, as pComboBox's DrawItem handler asks.
        /// </summary>
        public void DrawItem(ComboBox pComboBox, DrawItemEventArgs pEventArgs)
        {
            pEventArgs.DrawBackground();
            Rectangle bounds = pEventArgs.Bounds;
            int textLeft = bounds.Left + 2;
            if (Image != null)
            {
                int size = bounds.Height - 2;
                pEventArgs.Graphics.DrawImage(Image, bounds.Left + 2, bounds.Top + 1, size, size);
                textLeft += size + 4;
            }
            TextRenderer.DrawText(pEventArgs.Graphics, Text, pComboBox.Font, new Rectangle(textLeft, bounds.Top, bounds.Right - textLeft, bounds.Height),
                pEventArgs.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            pEventArgs.DrawFocusRectangle();
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
