// Stand-in for Outlook's inspector window: one opened mail with the add-ins' mail-read ribbon.
using System;
using System.Drawing;
using System.Windows.Forms;
using MimeKit;
using Ms = Microsoft.Office.Interop.Outlook;

namespace Outlook
{
    class InspectorForm : Form, Ms.Inspector
    {
        private readonly Mail m_Mail;

        public InspectorForm(Mail pMail)
        {
            m_Mail = pMail;
            Text = pMail.Subject + " - Message";
            Size = new Size(800, 600);
            Ribbon = new TabControl { Dock = DockStyle.Top, Height = 90 };
            TextBox body = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both };
            Label headers = new Label { Dock = DockStyle.Top, Height = 70, Padding = new Padding(4) };
            using (MimeMessage message = MimeMessage.Load(pMail.FullPath))
            {
                headers.Text = string.Format("From: {0}\nTo: {1}\nSubject: {2}\nDate: {3}", message.From, message.To, message.Subject, message.Date.LocalDateTime);
                // An HTML-only mail shows its raw markup here, unlike Outlook, which renders the
                // HTML.
                body.Text = (message.TextBody ?? message.HtmlBody ?? string.Empty).Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            }
            Controls.Add(body);
            Controls.Add(headers);
            Controls.Add(Ribbon);
        }

        public TabControl Ribbon { get; private set; }

        public object CurrentItem
        {
            get { return m_Mail; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Ribbon.Visible = Ribbon.TabPages.Count > 0;
        }
    }
}
