using System;
using System.Windows.Forms;

namespace Cysaren.ExchangeServerToolbox.UserControls
{
    /// <summary>
    /// The IP addresses of the mail gateways in front of the server, one per line: mails from them
    /// count as coming from outside.
    /// </summary>
    public class ExternalIPAddresses : UserControl
    {
        private readonly TextBox m_TextBox = new TextBox();

        /// <summary>
        /// Raised when IpAddresses changes (data binding listens to it).
        /// </summary>
        public event EventHandler IpAddressesChanged;

        public ExternalIPAddresses()
        {
            m_TextBox.Multiline = true;
            m_TextBox.ScrollBars = ScrollBars.Vertical;
            m_TextBox.Dock = DockStyle.Fill;
            m_TextBox.TextChanged += delegate
            {
                if (IpAddressesChanged != null)
                    IpAddressesChanged(this, EventArgs.Empty);
            };
            Controls.Add(m_TextBox);
            Label caption = new Label();
            caption.Text = "IP addresses of the mail gateways in front of this server (their mails count as coming from outside):";
            caption.Dock = DockStyle.Top;
            caption.Height = 20;
            Controls.Add(caption);
        }

        public string IpAddresses
        {
            get { return m_TextBox.Text; }
            set { m_TextBox.Text = value; }
        }
    }
}
