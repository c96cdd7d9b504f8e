using System.Drawing;
using System.Windows.Forms;
using Cysaren.Utils;

namespace Cysaren.Forms
{
    /// <summary>
    /// The About dialog of the running product (CysarenUtilsCore.CoreObject): its image, name and
    /// version. The form sees every key first (KeyPreview), so a program can add shortcuts.
    /// </summary>
    public class InformationForm : Form
    {
        private static InformationForm s_Instance;
        private readonly PictureBox m_Image = new PictureBox { Location = new Point(12, 12), Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom };
        private readonly Label m_Text = new Label { Location = new Point(72, 12), Size = new Size(290, 80) };
        private readonly Button m_OkButton = new Button { Location = new Point(287, 100), Size = new Size(75, 23), Text = "OK", DialogResult = DialogResult.OK };

        public InformationForm()
        {
            ClientSize = new Size(374, 135);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            KeyPreview = true;
            AcceptButton = CancelButton = m_OkButton;
            Controls.AddRange(new Control[] { m_Image, m_Text, m_OkButton });
        }

        /// <summary>
        /// The one About dialog of the program; ShowDialog hides it on close, so it stays.
        /// </summary>
        public static InformationForm Instance
        {
            get { return s_Instance ?? (s_Instance = new InformationForm()); }
        }

        /// <summary>
        /// A window destroyed from outside while it shows ends the dialog as its close box does, so
        /// that the windows it disabled work on: Mono's modal loop ends only on a form with a window.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == 2 /* WM_DESTROY */ && Modal && !RecreatingHandle)
            {
                DialogResult = DialogResult.Cancel;
                Hide();
                CreateHandle();
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            CysarenUtilsCore core = CysarenUtilsCore.CoreObject;
            Text = "About " + core.Product;
            m_Image.Image = core.Image;
            m_Text.Text = string.Format("{0}\nVersion {1}\n{2}", core.Product, core.Version, core.ExtendedVersionInfo);
        }
    }
}
