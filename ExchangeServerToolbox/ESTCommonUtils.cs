/*
 * Static helpers for the toolbox cover several jobs: settings stored as strings under an HKLM key
 * and cached in memory, a shared buffer manager and WCF host object created on first use, the text
 * encoding for parsing mail, opening .eml files with fallbacks, resending stored messages over
 * SMTP, and rendering a parsed message as HTML. The static constructor creates the settings cache
 * and the paths under the assembly's folder before any other member runs. Reads go through
 * GetRegistrySetting, which serves cached values first. Writes go through SetRegistrySetting,
 * which updates both the registry and the cache. Both locate the key through
 * GetSettingsRegKeyString. The message methods parse files with GetEncoding, which itself depends
 * on a cached setting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExtensionMethods;
using Cysaren.IO;
using Cysaren.Net.LumiSoft;
using Cysaren.ServiceModel;
using Cysaren.Utils;
using LumiSoft.Net.MIME;
using Microsoft.Win32;

namespace Cysaren.ExchangeServerToolbox
{
    public class ESTCommonUtils
    {
        #region Fields

        public const int cServicePointManagerDefaultConnectionLimit = 100;
        public const string LogAlternativeName = "ExchSvrToolbox";
        /// <summary>
        /// The {0} placeholder is filled by GetSettingsRegKeyString with either an empty string or
        /// cWow6432Node.
        /// </summary>
        public const string cEstSettingsRegKey = "SOFTWARE\\{0}CYSAREN Software\\ExchangeServerToolbox";
        public const string cWow6432Node = "Wow6432Node\\";
        public const string cDebugModeRegKey = "DebugMode";
        public const string cUseSystemCodePage = "UseSystemCodePage";
        /// <summary>
        /// Both defaults are in megabytes: BufferManager multiplies them by 1048576, so 200 gives
        /// 209,715,200 and 50 gives 52,428,800.
        /// </summary>
        private const int cDefMaxMailBufferSize = 200;
        private const int cDefaultMaxMailBufferPoolSize = 50;
        private const string cMaxMailBufferSizeRegKey = "MaxMailBufferSize";
        private const string cMaxMailBufferPoolSizeRegKey = "MaxMailBufferPoolSize";
        /// <summary>
        /// Maximum number of bytes to use by each WCFClass MemoryStream 
        /// before switching to a file on disk (/Temp/SystemTempDir/MemoryStream)
        /// </summary>
        public const int cMemoryStreamExMemBufferLimit = 81920;
        /// <summary>
        /// Maps a setting name to its parsed value, or to the object last passed to
        /// SetRegistrySetting; the methods that touch it are Synchronized, so they take the type's
        /// lock.
        /// </summary>
        private static Dictionary<string, object> SettingsRead;
        private static readonly string AssemblyDirectory;
        private static readonly string m_EMLViewerPath;
        private static readonly string m_MimeHelperPath;
        /// <summary>
        /// Created on the first BufferManager access and reused afterwards.
        /// </summary>
        private static BufferManagerEx m_BufferAllocator;
        private static Cysaren.ServiceModel.WCFServiceHosts m_ServiceHostInfo;

        #endregion

        #region Properties

        /// <summary>
        /// The pool size and maximum size are read from the registry, falling back to the
        /// constants. The manager is built from them, and both values are then written back so the
        /// keys exist for later editing.
        /// </summary>
        public static BufferManagerEx BufferManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (m_BufferAllocator == null)
                {
                    int MaxMailBufferPoolSize = cDefaultMaxMailBufferPoolSize, MaxMailBufferSize = cDefMaxMailBufferSize;
                    MaxMailBufferPoolSize = ESTCommonUtils.GetRegistrySetting<int>(cMaxMailBufferPoolSizeRegKey, cDefaultMaxMailBufferPoolSize);
                    MaxMailBufferSize = ESTCommonUtils.GetRegistrySetting<int>(cMaxMailBufferSizeRegKey, cDefMaxMailBufferSize);
                    m_BufferAllocator = new BufferManagerEx((long)(1048576 * MaxMailBufferSize), 1048576 * MaxMailBufferPoolSize);
                    //Save to registry for configuration
                    try
                    {
                        // Writing to HKLM needs rights the process may lack; that failure is
                        // ignored and the manager is still returned, because the cache already
                        // holds the values.
                        ESTCommonUtils.SetRegistrySetting(cMaxMailBufferPoolSizeRegKey, MaxMailBufferPoolSize);
                        ESTCommonUtils.SetRegistrySetting(cMaxMailBufferSizeRegKey, MaxMailBufferSize);
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
                return m_BufferAllocator;
            }
        }

        public static string AssemblyFolder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return AssemblyDirectory; }
        }

        /// <summary>
        /// On first access the host object is created, named, and registered as
        /// ApplicationControl.ServiceHost, so that class and this property share one instance.
        /// </summary>
        public static Cysaren.ServiceModel.WCFServiceHosts HostInstance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (m_ServiceHostInfo == null)
                {
                    m_ServiceHostInfo = new Cysaren.ServiceModel.WCFServiceHosts();
                    m_ServiceHostInfo.ProductName = "ExchangeServerToolbox";
                    Cysaren.ServiceModel.ApplicationControl.ServiceHost = m_ServiceHostInfo;
                }
                return ESTCommonUtils.m_ServiceHostInfo;
            }
        }
        /// <summary>
        /// Existence is checked on every access; an empty result tells ExecEmlFile that the viewer
        /// is absent.
        /// </summary>
        public static string EMLViewerPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!File.Exists(m_EMLViewerPath))
                    return string.Empty;
                return ESTCommonUtils.m_EMLViewerPath;
            }
        }

        public static bool DebugMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A missing value yields false; the setter stores "True" or "False", which
                // Boolean.Parse reads back.
                return ESTCommonUtils.GetRegistrySetting<bool>(cDebugModeRegKey, false);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ESTCommonUtils.SetRegistrySetting(cDebugModeRegKey, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads a setting from the product's settings key under HKLM.
        /// Values already read are cached.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="pSettingName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        public static T GetRegistrySetting<T>(string pSettingName, object pDefaultValue)
        {
            object returnValue = null;
            if (ESTCommonUtils.SettingsRead.ContainsKey(pSettingName))
                returnValue = ESTCommonUtils.SettingsRead[pSettingName];

            // A cache miss goes to the registry; values found in the cache skip it entirely.
            if (!ESTCommonUtils.SettingsRead.TryGetValue(pSettingName, out returnValue))
            {
                string regkey = ESTCommonUtils.GetSettingsRegKeyString();
                string settingsValueString = null;
                using (RegistryKey rootKey = Registry.LocalMachine.OpenSubKey(regkey))
                {
                    // If the key itself is missing, the default is returned without being cached,
                    // so the next call checks the registry again.
                    if (rootKey != null)
                        settingsValueString = rootKey.GetValue(pSettingName, pDefaultValue.ToString()).ToString();
                    else
                        return (T)pDefaultValue;
                }

                // Only bool, int and string are parsed; for any other T the cached value stays
                // null. Text that does not parse throws FormatException before anything is cached.
                Type valueType = typeof(T);
                if (valueType.Equals(typeof(bool)))
                    returnValue = Boolean.Parse(settingsValueString);
                else if (valueType.Equals(typeof(int)))
                    returnValue = Int32.Parse(settingsValueString);
                else if (valueType.Equals(typeof(string)))
                    returnValue = settingsValueString;
                // Later reads of this name return this value until ClearRegistrySettingsRead
                // empties the cache.
                ESTCommonUtils.SettingsRead.Add(pSettingName, returnValue);
            }
            return (T)returnValue;
        }

        /// <summary>
        /// Emptying the cache makes the next read of every setting go back to the registry, which
        /// picks up values changed outside this process.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        public static void ClearRegistrySettingsRead()
        {
            ESTCommonUtils.SettingsRead.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        public static void SetRegistrySetting(string pSettingName, object pSettingsValue)
        {
            string regkey = ESTCommonUtils.GetSettingsRegKeyString();
            // CreateSubKey creates the key if it is missing. It needs write access to HKLM and
            // throws UnauthorizedAccessException without it, which is the case BufferManager
            // catches.
            using (RegistryKey rootKey = Registry.LocalMachine.CreateSubKey(regkey))
                rootKey.SetValue(pSettingName, pSettingsValue.ToString(), RegistryValueKind.String);
            // The cache keeps the original object rather than its text, so readers cast it back
            // without parsing.
            if (ESTCommonUtils.SettingsRead.ContainsKey(pSettingName))
                ESTCommonUtils.SettingsRead[pSettingName] = pSettingsValue;
            else
                ESTCommonUtils.SettingsRead.Add(pSettingName, pSettingsValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSettingsRegKeyString()
        {
            string Wow6432NodeName = string.Empty;
            // For example, a 64-bit process gives SOFTWARE\Wow6432Node\CYSAREN
            // Software\ExchangeServerToolbox.
            if (Processes.Is64BitProcess)
                Wow6432NodeName = cWow6432Node;
            // In a process that is not 64-bit this gives SOFTWARE\CYSAREN
            // Software\ExchangeServerToolbox.
            return cEstSettingsRegKey.FormatString(Wow6432NodeName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Text.Encoding GetEncoding()
        {
            System.Text.Encoding returnValue = System.Text.Encoding.Default;

            // UseSystemCodePage defaults to true, so Encoding.Default is used unless the setting
            // is stored as False, in which case UTF-8 is used.
            if (!UseSystemCodePage)
                returnValue = System.Text.Encoding.UTF8;
            return returnValue;
        }

        public static bool UseSystemCodePage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ESTCommonUtils.GetRegistrySetting<bool>(cUseSystemCodePage, true); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { ESTCommonUtils.SetRegistrySetting(cUseSystemCodePage, value); }
        }

        /// <summary>
        /// Three tries are made in order: executing the file directly, then the EML viewer for .eml
        /// files when the viewer exists, then the file's default shell context-menu command. An
        /// exception from the last step reaches the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecEmlFile(string pEmlFile)
        {
            try
            //Exec .eml file...
            {
                Files.Exec(pEmlFile, string.Empty, 0);
            }
            catch (Exception ex)
            {
                //...or use EmlViewer (if it exists) if we have an .eml file
                if (pEmlFile.EndsWith(".eml", StringComparison.OrdinalIgnoreCase) &&
                    !string.IsNullOrEmpty(ESTCommonUtils.EMLViewerPath))
                {
                    try
                    {
                        // The path is quoted so that a path containing spaces reaches the viewer
                        // as one argument.
                        Files.Exec(ESTCommonUtils.EMLViewerPath,
                            "\"" + pEmlFile + "\"");
                    }
                    catch (Exception ex2)
                    {
                        //Open using shell extension
                        Cysaren.Shell.ShellBrowser browser = new Shell.ShellBrowser(pEmlFile);
                        browser.InvokeContextMenuCommand(string.Empty);
                    }
                }
                else
                {
                    // Files that are not .eml, or .eml files when the viewer is absent, go
                    // straight to the shell command.
                    Cysaren.Shell.ShellBrowser browser = new Shell.ShellBrowser(pEmlFile);
                    browser.InvokeContextMenuCommand(string.Empty);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResendMessage(string file, string recipient)
        {
            try
            {
                // The stored message is sent unchanged, after being parsed with the configured
                // encoding.
                LumiSoft.Net.Mail.Mail_Message msg = LumiSoft.Net.Mail.Mail_Message.ParseFromFile(file, ESTCommonUtils.GetEncoding());

                using (new Cysaren.Forms.CursorSwitch())
                {
                    CysarenSMTPClient.SendMail(msg, "postmaster" + recipient.Substring(recipient.IndexOf('@')), recipient);
                }
            }
            catch (Exception ex)
            {
                // Every failure, whether in parsing, addressing or sending, is reported in a
                // message box instead of being thrown.
                System.Windows.Forms.MessageBox.Show(ex.Message,
                    Cysaren.ExchangeServerToolbox.Interfaces.Properties.Resources.Error,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The stored message is wrapped in a new multipart/mixed mail: a text and HTML part
        /// explains the resend, and the original follows as a message/rfc822 attachment. A parse
        /// failure shows a message and stops. Only the send is guarded afterwards, so an error
        /// while building the mail reaches the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResendMessageAsAttachment(string file, string recipient)
        {
            LumiSoft.Net.Mail.Mail_Message msg = null;
            try
            {
                msg = LumiSoft.Net.Mail.Mail_Message.ParseFromFile(file, ESTCommonUtils.GetEncoding());
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message,
                    Cysaren.ExchangeServerToolbox.Interfaces.Properties.Resources.Error,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            // The new subject is a resource prefix plus the original subject. The sender is the
            // original's first From mailbox, and the recipient has no display name.
            LumiSoft.Net.Mail.Mail_Message outerMsg = CysarenSMTPClient.CreateMail_Message(
                Cysaren.ExchangeServerToolbox.Interfaces.Properties.Resources.ResendMailSubjPrefix + msg.Subject, msg.From[0],
                new LumiSoft.Net.Mail.Mail_t_Mailbox(string.Empty, recipient), true);

            LumiSoft.Net.MIME.MIME_h_ContentType mime_h_conttype = new LumiSoft.Net.MIME.MIME_h_ContentType(LumiSoft.Net.MIME.MIME_MediaTypes.Multipart.mixed);
            // The boundary is a new GUID with '-' replaced by '.', so each message gets a
            // different boundary.
            mime_h_conttype.Param_Boundary = System.Guid.NewGuid().ToString().Replace('-', '.');
            MIME_b_MultipartMixed mpMixed = new MIME_b_MultipartMixed(mime_h_conttype);
            outerMsg.Body = mpMixed;

            string mailText =
                string.Format(Cysaren.ExchangeServerToolbox.Interfaces.Properties.Resources.ResendMailBody,
                    msg.From.ToString(), msg.To?.ToString(), msg.Date.ToString());

            MIME_Entity withMessageEntity = new MIME_Entity();
            mpMixed.BodyParts.Add(withMessageEntity);

            // The explanatory text goes in both as plain text and as HTML converted from it.
            CysarenSMTPClient.AddMailContent(withMessageEntity, mailText,
                Converting.TxtToHTML(mailText, Converting.HTMLReturnType.Default));

            MIME_Entity messageAsAttachmentEntity = new MIME_Entity();
            LumiSoft.Net.MIME.MIME_b_MessageRfc822 b_msgRfc822 = new MIME_b_MessageRfc822();
            messageAsAttachmentEntity.Body = b_msgRfc822;
            // The parsed original is attached as an object rather than as file bytes.
            b_msgRfc822.Message = msg;
            mpMixed.BodyParts.Add(messageAsAttachmentEntity);

            outerMsg.Header.Add("Resent-From: postmaster");

            try
            {
                using (new Cysaren.Forms.CursorSwitch())
                {
                    // The sender is derived as in ResendMessage.
                    CysarenSMTPClient.SendMail(outerMsg, "postmaster" + recipient.Substring(recipient.IndexOf('@')), recipient);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message,
                    Cysaren.ExchangeServerToolbox.Interfaces.Properties.Resources.Error,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The HTML body is preferred. Otherwise the plain-text body is converted, and a message
        /// with neither throws FormatException, as does one missing From or To.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConvertMailToHtml(LumiSoft.Net.Mail.Mail_Message pMail, string pAttachments)
        {
            string htmlBody = pMail.BodyHtmlText;
            if (string.IsNullOrEmpty(htmlBody))
            {
                string textBody = pMail.BodyText;
                if (textBody != null)
                    htmlBody = Converting.TxtToHTML(textBody, Converting.HTMLReturnType.ASCII);
                else
                    htmlBody = null;
            }

            #region Checks
            if (htmlBody == null)
            {
                throw new FormatException(Cysaren.ExchangeServerToolbox.Interfaces.Properties.Resources.TheMessageHasNoContent);
            }
            if (pMail.From == null)
            {
                throw new FormatException(Cysaren.ExchangeServerToolbox.Interfaces.Properties.Resources.TheMessageHasNoFromHeaderField);
            }
            if (pMail.To == null)
            {
                throw new FormatException(Cysaren.ExchangeServerToolbox.Interfaces.Properties.Resources.TheMessageHasNoToHeaderField);
            }
            System.DateTime date = pMail.Date;
            #endregion

            #region Puzzle HTML together
            // The template's placeholders receive, in order, From, Date, To, Subject, the
            // attachment text and the body. The header values are escaped with TxtToHTML, but the
            // body is inserted as-is because it is already HTML.
            string resultHTML = Cysaren.ExchangeServerToolbox.Interfaces.Properties.Resources.EMailHTMLTemplate;
            resultHTML = string.Format(resultHTML, Converting.TxtToHTML(pMail.From.ToString(), Converting.HTMLReturnType.ASCII),
                    Converting.TxtToHTML(pMail.Date.ToString(), Converting.HTMLReturnType.ASCII),
                    Converting.TxtToHTML(pMail.To.ToString(), Converting.HTMLReturnType.ASCII),
                    Converting.TxtToHTML(pMail.Subject, Converting.HTMLReturnType.ASCII),
                    Converting.TxtToHTML(pAttachments, Converting.HTMLReturnType.ASCII), htmlBody);
            #endregion

            // The Content-ID references are resolved last, once the body is part of the page.
            resultHTML = ReplaceContentIds(pMail, resultHTML);
            return resultHTML;
        }

        /// <summary>
        /// Inline parts referenced by Content-ID are saved to temporary files, and their "cid:"
        /// links are pointed at those files.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReplaceContentIds(LumiSoft.Net.Mail.Mail_Message pMail, string pHtml)
        {
            #region Replace content-ids
            foreach (MIME_Entity entity in pMail.AllEntities)
            {
                if (string.IsNullOrEmpty(entity.ContentID) == false)
                {
                    // The angle brackets are removed, so "<img1@x>" becomes "img1@x", and the text
                    // replaced is "cid:img1@x".
                    string contID = entity.ContentID.Trim('<', '>');
                    if (pHtml.Contains(contID))
                    {
                        LumiSoft.Net.MIME.MIME_b_SinglepartBase singlePartBase = entity.Body as LumiSoft.Net.MIME.MIME_b_SinglepartBase;
                        // Only parts with a single body have data to save; multipart entities are
                        // skipped.
                        if (singlePartBase != null)
                        {
                            using (TempFile tempFile = new TempFile(false))
                            {
                                using (FileStream tempFs = File.Create(tempFile.FilePath))
                                {
                                    // The part's decoded data is copied in chunks of 32000 bytes.
                                    LumiSoft.Net.Net_Utils.StreamCopy(singlePartBase.GetDataStream(), tempFs, 32000);
                                }
                                pHtml = pHtml.Replace("cid:" + contID, tempFile.FilePath);
                            }
                        }
                    }
                }
            }
            #endregion
            return pHtml;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitializeCysarenUtilsCore()
        {
            CysarenUtilsCore.CoreObject.ArticleGroupId = "ARTICLE_GROUP_ID";
            CysarenUtilsCore.CoreObject.ArticleNumber = "ARTICLE_NUMBER";
            CysarenUtilsCore.CoreObject.BugReportingSendMode = Cysaren.Utils.EurekaLogSendMode.EMailEx;
            CysarenUtilsCore.CoreObject.ExtendedVersionInfo = "EXTENDED_VERSION_INFO";
            CysarenUtilsCore.CoreObject.Product = "Exchange Server Toolbox";
            CysarenUtilsCore.CoreObject.Image = Cysaren.ExchangeServerToolbox.Interfaces.Properties.Resources.ExchangeServerToolbox_Icon.ToBitmap();
            CysarenUtilsCore.CoreObject.ProductVarName = "ExchangeServerToolbox";
            CysarenUtilsCore.CoreObject.Version = new System.Version(ESTAssembly.Version);
            CysarenUtilsCore.Initialize();
        }

        #endregion

        #region Constructors

        /// <summary>
        /// This runs before the first use of any member, so the cache exists before any setting is
        /// read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ESTCommonUtils()
        {
            SettingsRead = new Dictionary<string, object>();
            AssemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // For example, the result is <assembly folder>\EmlViewer\EmlViewerShellEx.exe.
            m_EMLViewerPath = Path.Combine(AssemblyDirectory, "EmlViewer", "EmlViewerShellEx.exe");
            m_MimeHelperPath = Path.Combine(AssemblyDirectory, "AmberMail", "AmberMimeHelper.exe");
        }

        #endregion
    }
}
