/*
 * Keeps one shared ImageList of small icons, loaded from an image stream stored in the control's
 * resources, and names each image position with int constants and two enums. The static ImageList
 * property builds a single container on first use and returns its list, so every caller reads the
 * same images. InitializeComponent loads the stream and gives each position a key name, after
 * which images can be fetched by index or by key. The constants, the Icons enum and ESTIcon all
 * resolve to the same positions, so every value must match the image order in the stored stream.
 */
namespace Cysaren.ExchangeServerToolbox
{
    #region Using
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    #endregion

    /// <summary>
    /// use:
    /// IconImageListContainer.ImageList.Images[0]
    /// </summary>
    public class IconImageListContainer : UserControl
    {
        #region Constants

        #region Icons List

        /// <summary>
        /// Each constant is a position in the image stream loaded from resources, so it must match
        /// the order of images there; InitializeComponent gives each position its key name.
        /// </summary>
        public const int cExchangeServerToolboxIndex = 0;
        public const int cSpamOptIndex = 1;
        public const int cBlackWhitelistIndex = 2;
        public const int cAutoWLIndex = 3;
        public const int cWhitelistWordsIndex = 4;
        public const int cAntivirusIndex = 5;
        public const int cBackupIndex = 6;
        public const int cRulesIndex = 7;
        /// <summary>
        /// The rules direction icons sit at 40 to 42, after later additions, not next to
        /// cRulesIndex.
        /// </summary>
        public const int cRulesOutIndex = 40;
        public const int cRulesInIndex = 41;
        public const int cRulesInternIndex = 42;
        /// <summary>
        /// Options and event log continue the run after cRulesIndex, at 8 and 9.
        /// </summary>
        public const int cOptionsIndex = 8;
        public const int cEventLogIndex = 9;
        /// <summary>
        /// cInfoIndex and cInfo both point at 14, the same info image.
        /// </summary>
        public const int cInfoIndex = 14;
        /// <summary>
        /// Positions 11 and 12 have no constant; InitializeComponent keys them by literal number.
        /// </summary>
        public const int cError = 10;
        public const int cUpdateIndex = 31;
        public const int cWarning = 29;
        public const int cInfo = 14;
        /// <summary>
        /// Backup in, out and intern take 16 to 18 and the cancelled backup 19, just after the
        /// autoreply image at 15.
        /// </summary>
        public const int cMailBackupIn = 16;
        public const int cMailBackupOut = 17;
        public const int cMailBackupIntern = 18;
        public const int cMailBackupCancel = 19;
        public const int cMailOk = 13;
        public const int cMailSpam = 27;
        public const int cMailVirus = 28;
        /// <summary>
        /// Grey virus keeps its own position 30 but is keyed with the same file name as cMailVirus,
        /// so a lookup by key name finds the first of the two.
        /// </summary>
        public const int cMailVirus_Grey = 30;
        /// <summary>
        /// Aborted delivery and refusal each start with the plain image followed by their variants:
        /// abort is 20, then autoreply 21, spam 22, virus 23; refusal is 24, then spam 25, virus
        /// 26.
        /// </summary>
        public const int cMailDeliveryAbort = 20;
        public const int cMailRefused = 24;
        public const int cMailAutoreply = 15;
        public const int cMailDeliveryAbort_Autoreply = 21;
        public const int cMailDeliveryAbort_Spam = 22;
        public const int cMailDeliveryAbort_Virus = 23;
        public const int cMailRefused_Spam = 25;
        public const int cMailRefused_Virus = 26;
        public const int cCleanLogIndex = 32;
        public const int cStartIndex = 33;
        public const int cStopIndex = 34;
        public const int cRestartIndex = 35;
        public const int cSaveIndex = 37;
        public const int cUndoIndex = 38;
        /// <summary>
        /// Declared out of order: the hourglass sits at 36, between restart at 35 and save at 37.
        /// </summary>
        public const int cHourGlass = 36;
        public const int cBuyNow = 39;
        public const int cBackupFileSystemIndex = 43;
        public const int cBackupDatabaseIndex = 44;
        public const int cBackupDatabaseSearchIndex = 45;
        /// <summary>
        /// At 46 this is the highest position, so the stream must hold at least 47 images for every
        /// constant to resolve.
        /// </summary>
        public const int cOutlook = 46;

        #endregion

        /// <summary>
        /// The same images by what they show, as the actions and the log list name them.
        /// </summary>
        public enum Icons
        {
            /// <summary>
            /// Each member takes its value from a constant, so casting a member to int gives its
            /// image position; Status, for example, is cStartIndex, 33.
            /// </summary>
            Status = cStartIndex,
            StatusAnnotations_Unavailable_16xMD_color = cStopIndex,
            StatusAnnotations_Syncing_16xMD_color = cRestartIndex,
            StatusAnnotations_Save_16xMD_color = cSaveIndex,
            StatusAnnotations_Undo_16xLG_color = cUndoIndex,
            ShoppingCart = cBuyNow,
            /// <summary>
            /// User reuses the info image at 14.
            /// </summary>
            User = cInfo,
            FlagRed1 = cError,
            FlagOrange = cWarning,
            MailIcon = cMailOk,
            MailIn = cMailBackupIn,
            MailOut = cMailBackupOut,
            MailIntern = cMailBackupIntern,
            MailBackupFailed = cMailBackupCancel,
            MailSpam = cMailSpam,
            MailVirus = cMailVirus,
            MailDeliveryAborted = cMailDeliveryAbort,
            MailNoDelivery = cMailRefused,
            MailAutoreply = cMailAutoreply,
            /// <summary>
            /// Warning members map to the aborted-delivery images and Critical members to the
            /// refusal images, so MailSpamWarning is 22 and MailSpamCritical is 25.
            /// </summary>
            MailAutoreplyWarning = cMailDeliveryAbort_Autoreply,
            MailSpamWarning = cMailDeliveryAbort_Spam,
            MailVirusWarning = cMailDeliveryAbort_Virus,
            MailSpamCritical = cMailRefused_Spam,
            MailVirusCritical = cMailRefused_Virus
        }

        #endregion

        #region Instance

        /// <summary>
        /// Shared instance created lazily on first access to ImageList and never disposed, so every
        /// caller gets the same list.
        /// </summary>
        private static IconImageListContainer m_Instance;

        #endregion

        #region Constructor
        /// <summary>
        /// Each new instance loads its own copy of the images; the static ImageList property
        /// creates only one.
        /// </summary>
        public IconImageListContainer()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets an ImageList containing common Small and Large icons. 
        /// </summary>
        public static ImageList ImageList
        {
            get
            {
                // Not locked, so two threads reaching this together could each build a control;
                // the console is expected to call it from one UI thread.
                if (m_Instance == null)
                {
                    // The control is not added to any form here; it serves only as the owner of
                    // the list.
                    m_Instance = new IconImageListContainer();
                }
                // Callers get the list object itself, so a change made through one caller is seen
                // by all of them.
                return m_Instance.m_IconImageList;
            }
        }

        #endregion
        #region IDisposable Members
        /// <summary>
        /// Disposing the container also disposes the image list, because the list was created with
        /// components as its owner.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IconImageListContainer));
            m_IconImageList = new System.Windows.Forms.ImageList(components);

            this.SuspendLayout();

            m_IconImageList.ImageStream = (System.Windows.Forms.ImageListStreamer) resources.GetObject("m_IconImageList.ImageStream");
            m_IconImageList.TransparentColor = System.Drawing.Color.Transparent;
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cExchangeServerToolboxIndex, "ExchangeServerToolbox-Icon.ico");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cSpamOptIndex, "flood_mail_zoom_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cBlackWhitelistIndex, "mail_list_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cAutoWLIndex, "mail_list_ok_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cWhitelistWordsIndex, "mail_list_fav_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cAntivirusIndex, "virus_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cBackupIndex, "database_save_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cRulesIndex, "mail_header_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cOptionsIndex, "application_modules_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cEventLogIndex, "homework_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cError, "109_AllAnnotations_Error_16x16_72.png");
            m_IconImageList.Images.SetKeyName(11, "GoToNextMessage.png");
            m_IconImageList.Images.SetKeyName(12, "GoToPreviousMessage.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailOk, "mail_ok_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cInfo, "109_AllAnnotations_Info_16x16_72.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailAutoreply, "send_receive_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailBackupIn, "database_next_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailBackupOut, "database_back_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailBackupIntern, "database_down_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailBackupCancel, "database_cancel_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailDeliveryAbort, "mail_cancel_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailDeliveryAbort_Autoreply, "send_receive_cancel_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailDeliveryAbort_Spam, "junk_mail_cancel_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailDeliveryAbort_Virus, "infected_mail_cancel_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailRefused, "mail_delete_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailRefused_Spam, "junk_mail_delete_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailRefused_Virus, "infected_mail_delete_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailSpam, "junk_mail_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailVirus, "infected_mail_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cWarning, "109_AllAnnotations_Warning_16x16_72.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cMailVirus_Grey, "infected_mail_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cUpdateIndex, "network_refresh_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cCleanLogIndex, "close_b_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cStartIndex, "start.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cStopIndex, "stop.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cRestartIndex, "restart.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cHourGlass, "Hourglass16x16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cSaveIndex, "diskette_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cUndoIndex, "112_ArrowReturnLeft_Blue_16x16_72.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cBuyNow, "mastercard_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cRulesOutIndex, "mail_header_back_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cRulesInIndex, "mail_header_next_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cRulesInternIndex, "mail_header_down_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cBackupFileSystemIndex, "files_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cBackupDatabaseIndex, "database_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cBackupDatabaseSearchIndex, "database_search_16.png");
            m_IconImageList.Images.SetKeyName(IconImageListContainer.cOutlook, "Outlook_256.png");

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "IconImageListContainer";
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Set first in InitializeComponent so the ImageList can be created with it as owner.
        /// </summary>
        System.ComponentModel.IContainer components;
        /// <summary>
        /// Filled from the resource stream; the static ImageList property returns this field of the
        /// shared instance.
        /// </summary>
        private ImageList m_IconImageList;

        #endregion
    }

    /// <summary>
    /// The images of the Root page's switches in IconImageListContainer.ImageList.
    /// </summary>
    public enum ESTIcon
    {
        /// <summary>
        /// Values are image positions, so each switch shows the same icon as its page: DoBackupMail
        /// is 6, the backup image.
        /// </summary>
        DoBackupMail = IconImageListContainer.cBackupIndex,
        UseJunkEMailFilter = IconImageListContainer.cSpamOptIndex,
        UseVirusScanner = IconImageListContainer.cAntivirusIndex
    }
}
