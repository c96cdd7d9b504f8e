using System;
using Cysaren.Utils;
using System.Runtime.CompilerServices;

namespace Cysaren.ExchangeServerToolbox.Interfaces
{
	/// <summary>
	/// Specifies mail direction flags.
	/// </summary>
	[Flags]
	[Serializable]
	public enum MailDirection
	{
		/// <summary> Mail direction incoming.</summary>
		Incoming			= 0x00000000,

		/// <summary> Mail direction outgoing.</summary>
		Outgoing			= 0x00000020,

		/// <summary> Internally mail.</summary>
		Internal			= 0x00000200
	}

	
    /// <summary>
	/// Provides methods for accessing exchange message content.
	/// </summary>
    public interface IExchangeMessage
        : IDisposable
    {	
		/// <summary>
		/// Gets or sets spam report. IDH=0x00000C11 (EVENTSINK_SINKSTATUSTEXT_TEXT)
		/// </summary>
		string SpamReport{
			// SpamReport and CustomSMTPResponse share one status text slot, so setting one can
			// replace what the other returned.
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets custom SMTP respone. IDH=0x00000C11 (EVENTSINK_SINKSTATUSTEXT_TEXT)
		/// </summary>
		string CustomSMTPResponse{
			get;
			set;
		}

		/// <summary>
		/// Gets sender SMTP address.
		/// </summary>
		string SenderAddressSMTP{
			get;
		}
		
		/// <summary>
		/// Gets message subject.
		/// </summary>
		string Rfc822MsgSubject{
			get;
		}
		
		/// <summary>
		/// Gets receive time of the message.
		/// </summary>
		DateTime ReceivedTime{
			get;
		}
		
		/// <summary>
		/// Gets message class.
		/// </summary>
		ExchangeMessageClass MessageClass{
			get;
		}
		
		/// <summary>
		/// Gets message ID.
		/// </summary>
		string MessageID{
			get;
		}

		/// <summary>
		/// Gets remote ip address.
		/// </summary>
		string RemoteIp{
			get;
		}
		
		/// <summary>
		/// Gets caller information. 
		/// <example>e.g. "smtp:SERVERNAME:smtpip (ip-address:port)"</example>
		/// </summary>
		string CallerInfo{
			// The text is meant for display, and its shape is given only by the example above.
			get;
		}

		/// <summary>
		/// Gets message content byte array. 
		/// Must call SetContentByteArray for setting new content and actual length as argument.
		/// </summary>
		byte[] ContentByteArray{
			// Only the first bytes up to the length given to SetContentByteArray are message data;
			// bytes past it are not part of the message.
			get;
		}

		/// <summary>
		/// Sets message content.
		/// </summary>
		/// <param name="pMailContent">Message content.</param>
		/// <param name="pActualLength">Actual length of message.</param>
		void SetContentByteArray(byte[] pMailContent,int pActualLength);

		/// <summary>
		/// Gets message size.
		/// </summary>
		long InternalSize{
			// This is a long, while IESTMailMessage.Size is a nullable double, so a size copied
			// between them needs a conversion.
			get;
		}

		/// <summary>
		/// Gets or sets SMTP recipients (aka RCPT TO;SMTP:name@desination.com)
		/// </summary>
		StringCollectionEx SMTPRecipients{
			get;
			// Setting replaces the whole collection; use AddRCPT with pKeepOriginalRCPT true to
			// add recipients and keep the existing ones.
			set;
		}

		/// <summary>
		/// Gets or sets message status.
		/// </summary>
		uint MessageStatus{
			get;
			// The value is a raw uint, so an ExchangeMessageStatus member such as SpamMail (100)
			// or RejectMail (200) must be cast when written and read back.
			set;
		}

		/// <summary>
		/// Gets or sets SCL value.
		/// </summary>
        int SCLValue
        {
            get;
            // The value is a plain int, so the interface itself puts no range on what may be
            // stored.
            set;
        }

		/// <summary>
		/// Adds new SMTP recipient(s).
		/// </summary>
		/// <param name="pRCPT">RCPT TO names.</param>
		/// <param name="pKeepOriginalRCPT">If true then keeps original RCPT otherwise overwrites the RCPT.</param>
		void AddRCPT(string[] pRCPT,bool pKeepOriginalRCPT);

		/// <summary>
		/// Sets custom property to exchange message.
		/// </summary>
        /// <param name="pName">Property name.</param>
        /// <param name="pValue">Property value.</param>
		void SetCustomProperty(string pName,string pValue);

        /// <summary>
        /// Determine whether exchange message contains the specified peorperty with the specified name and value.
        /// </summary>
        /// <param name="pName">Property name.</param>
        /// <param name="pValue">Property value</param>
        bool ContainsCustomProperty(string pName, string pValue);

		/// <summary>
		/// Converts message to rfc822 format.(synchronized)
		/// </summary>
		/// <param name="pContent">Message data.</param>
		/// <param name="pActualLength">Actual length of data.</param>
		/// <param name="pMailDirection">Mail direction.</param>
		/// <returns>Converted message.</returns>
		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		byte[] ConvertToRFC822(byte[] pContent,int pActualLength,MailDirection pMailDirection);
    }
}
