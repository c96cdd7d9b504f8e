using System.Drawing;
using System.Windows.Forms;

namespace Cysaren.ExchangeServerToolbox.Controls
{
    /// <summary>
    /// The About page: the product, its version, and what its licence and trial allow as the settings
    /// hold them.
    /// </summary>
    public sealed class License : ESTUserControlBase
    {
        public License()
        {
            PictureBox icon = new PictureBox();
            icon.Image = IconImageListContainer.ImageList.Images[IconImageListContainer.cExchangeServerToolboxIndex];
            icon.Location = new Point(12, 12);
            icon.Size = new Size(16, 16);
            Label text = new Label();
            text.Location = new Point(40, 12);
            text.Size = new Size(500, 120);
            text.Text = string.Format(MMC3.Properties.Resources.AboutText, ESTAssembly.Version,
                Settings.Default.CustomerLicenseInfo.AllowedMailboxcount, Settings.Default.IDate);
            ContentPanel.Controls.Add(icon);
            ContentPanel.Controls.Add(text);
        }
    }
}
