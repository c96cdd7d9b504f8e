using System.IO;
using Cysaren.IO;
using Redemption;

namespace Cysaren.ExchangeServerToolbox
{
    /// <summary>
    /// The Redemption session through which MSG and TNEF mails are read and saved as RFC 822.
    /// </summary>
    public class RedemptionHelper
    {
        private static RDOSession m_RDOSession;

        public static readonly RedemptionHelper Instance = new RedemptionHelper();

        /// <summary>
        /// The session, made on first use.
        /// </summary>
        public static RDOSession RDOSession
        {
            get
            {
                lock (Instance)
                {
                    return m_RDOSession ?? (m_RDOSession = new RDOSession());
                }
            }
        }

        /// <summary>
        /// The RFC 822 text of an Outlook .msg file.
        /// </summary>
        public string GetMailFromFile(string pFileName)
        {
            using (TempFile tempFile = new TempFile())
            using (RDOMail mail = RDOSession.GetMessageFromMsgFile(pFileName, false))
            {
                mail.SaveAs(tempFile.FilePath, RedemptionSaveAsType.olRFC822);
                return ESTCommonUtils.GetEncoding().GetString(File.ReadAllBytes(tempFile.FilePath));
            }
        }
    }
}
