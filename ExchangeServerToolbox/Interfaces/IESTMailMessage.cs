using System;
using System.IO;
using Cysaren.Utils;
using Cysaren.ComponentModel;

namespace Cysaren.ExchangeServerToolbox.Interfaces
{
	/// <summary>It current processing message has following operations.</summary>
	[Flags]
	[Serializable]
	public enum BackupStatus
	{
		/// <summary>Backup no operations.</summary>
		NoBackup = 0,

		/// <summary>Backup inserting item in progress.</summary>
		InsertInProgress = 0x00000001,

        /// <summary>Backup deleted item in progress.</summary>
		DeletionInProgress = 0x00000002,

        /// <summary>Backup inserting done.</summary>
		InsertDone = 0x00000004,

		/// <summary>Backup deletion done.</summary>
		DeletionDone = 0x00000008,

		/// <summary>There is an error in the last operation.</summary>
		Error = 0x00000010,

		/// <summary>There is a warning after the cuurent operation.</summary>
		Warning = 0x00000020
	}


    /// <summary>
	/// Provides methods for accessing mime and exchange messages.
	/// </summary>
	public interface IESTMailMessage
    {
        /// <summary>
        /// Gets if message marked as SPAM.
        /// </summary>
        bool IsSpam { get; }


        /// <summary>
		/// Gets value that indicates if message contains virus.
		/// </summary>
		bool HasVirus { get; }
		
		
		/// <summary>
		/// Gets if message is marked as DeliveryAbort. (Catchall rules may by used this flag to abort message delivery)
		/// </summary>
		bool DeliveryAbort { get; }

        /// <summary>
        /// Gets if message is marked as Refused. (Catchall rules may by used this flag to refuse the message after SMTP session ends)
        /// </summary>
        bool Refused { get; }

        /// <summary>
        /// Gets if message is marked as AutoReply. (Catchall rules may by used this flag to send autoreply for the message)
        /// </summary>
        bool AutoReply { get; }

        /// <summary>
        /// Sets custom property to message.
        /// </summary>
        /// <param name="pName">Property name.</param>
        /// <param name="pValue">Property value.</param>
        void SetCustomProperty(string pName, string pValue);

        /// <summary>
        /// Determine whether message contains the specified peorperty with the specified name and value.
        /// </summary>
        /// <param name="pName">Property name.</param>
        /// <param name="pValue">Property value</param>
        bool ContainsCustomProperty(string pName, string pValue);

        /// <summary>
        /// Adds new header field to the message(header field must be in format FIELD:VALUE.)
        /// </summary>
        /// <param name="pFieldName">Specifies the field name what will be added.(Not case sensitive)</param>
        /// <param name="pFieldValue">Specifies the field value what will be added.</param>
        void AddHeaderField(string pFieldName, string pFieldValue);

		/// <summary>
        /// Gets or sets message backup path.
        /// </summary>
        string BackupPath { get; set; }

        /// <summary>
        /// Gets or sets current backup state.
        /// </summary>
        BackupState BackupState { get; set; }

        /// <summary>
        /// Gets BodyChanged property value.
        /// </summary>
        bool BodyChanged { get; set; }
	
		/// <summary>
		/// Gets value that indicates if message has been decoded. 
		/// Every message must be decoded when the Decoded property returns true.
		/// </summary>
		bool Decoded { get;}

        /// <summary>
        /// Deletes all attachments. 
        /// </summary>
        void DeleteAllAttachments();

        /// <summary>
        /// Gets exchange message from current message, returns null if error ocurs.
        /// </summary>
        /// <returns>Exchange message.</returns>
        IExchangeMessage GetExchangeMessage();

        /// <summary>
        /// Gets original header as byte array.
        /// </summary>
        byte[] HeaderAsBytes { get;}

        /// <summary>
        /// Gets or sets original header content.
        /// </summary>
        string HeaderAsString { get; set;}

		/// <summary>
		/// Gets message direction.
		/// </summary>
        MailDirection MailDirection { get;}

        /// <summary>
        /// Gets message reveive date.
        /// </summary>
        DateTime ReceivedTime { get;}
			
		/// <summary>
        /// Gets MIME message from current exchange message.
        /// </summary>
        /// <returns>MIME message.</returns>
        MimeMailMessage GetMimeMessage();
						
		/// <summary>
        /// Gets remote ip of the sender.
        /// </summary>
        string RemoteIP { get; }

        /// <summary>
        /// Replaces header field value with specified field name.
        /// </summary>
        /// <param name="pFieldName">Specifies the field name what to replace.(Not case sensitive)</param>
        /// <param name="pFieldValue">Specifies the field value what to replace.</param>
		void ReplaceHeaderField(string pFieldName,string pFieldValue);
	
	 	/// <summary>
        /// Gets or sets sender aka. MAIL FROM:sender@domain.com.
        /// </summary>
        string Sender { get; set;}
			
		/// <summary>
		/// Gets or sets the size of the message(Byte). If not available(DSN) gets Nullable("")
		/// </summary>
        double? Size { get; set; }
				
		/// <summary>
        /// Gets or sets SMTP recipients aka. RCPT TO:recipient@domain.com. 
        /// </summary>
        StringCollectionEx SMTPRecipients { get; set; }

        /// <summary>
        /// Gets message content stream. Stream contains complete RFC822 message including header.
        /// </summary>
        MemoryStream ContentReaderStream { get; }

        /// <summary>
        /// Gets text/html body text.
        /// </summary>
        /// <param name="pBodyHtml">Returns text/html body text.</param>
        void GetBodyHtmlText(ref string pBodyHtml);

        /// <summary>
        /// Gets text/plain body text.
        /// </summary>
        /// <param name="pBodyText">Returns text/plain body text.</param>
        void GetBodyPlainText(ref string pBodyText);

        /// <summary>
        /// Gets or sets message subject.
        /// </summary>
        string Subject { get; set; }

        /// <summary>
        /// Gets or sets message-id.
        /// </summary>
        string MessageID { get; set; }

        /// <summary>
        /// Gets event log, wher pocessor may add messages.
        /// </summary>
        ILogWindowsEventLog MessageLog { get; }
    }
}
