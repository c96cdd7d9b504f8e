using System;

namespace Cysaren.ExchangeServerToolbox
{
    /// <summary>
    /// Messages classes (task, note, task request etc).
    /// </summary>
    public enum ExchangeMessageClass
    {
        ///<summary>Regular message. </summary>
        IPM_Note = 0,

        ///<summary>Appointment message.</summary>
        IPM_Appointment = 1,	

        ///<summary>Contact message.</summary>
        IPM_Contact = 2,

        ///<summary>Meeting request message.</summary>
        IPM_Schedule_Meeting_Request = 3,

        ///<summary>Negative meeting request response message.</summary>
        IPM_Schedule_Meeting_Resp_Neg = 4,

        ///<summary>Positive meeting request response message.</summary>
        IPM_Schedule_Meeting_Resp_Pos = 5,

        ///<summary>Tentative meeting request response message.</summary>
        IPM_Schedule_Meeting_Resp_Tent = 6,

        ///<summary>Canceled meeting request message.</summary>
        IPM_Schedule_Meeting_Cancelled = 7,

        ///<summary>Report message.</summary>
        IPM_Report = 8,

        ///<summary>Task message.</summary>
        IPM_Task = 9,

        ///<summary>Task request message.</summary>
        IPM_TaskRequest = 10,

        ///<summary>Task request update message.</summary>
        IPM_TaskRequest_Update = 11,

        ///<summary>Task request accepted message.</summary>
        IPM_TaskRequest_Accept = 12,

        ///<summary>Task request decline message.</summary>
        IPM_TaskRequest_Decline = 13,

        ///<summary>Message class not given.</summary>
        UNSPECIFIED = -1
    }

    /// <summary>
    /// Message status.
    /// </summary>
    [Serializable]
    public enum ExchangeMessageStatus
    {
        /// <summary>Detected as sam.</summary>
        SpamMail  = 0x00000064, //100

        /// <summary>Contain virus.</summary>
        RejectMail = 0x000000C8,	//200

        /// <summary>Delivery to the recipient(s) will be aborted.</summary>
        AbortDelivery = 0x00000002,	

        /// <summary>Currently processing the message.</summary>
        Success = 0x00000000,

        /// <summary>Rejected at SMTP level with 554 5.7.1 (access denied).</summary>
        SMTPReject_554_5_7_1_ACCESS_DENIED = 0x0000012C,	//300

        /// <summary>Rejected at SMTP level with 554 5.0.0 (the sender's OU is banned).</summary>
        SMTPReject_554_5_0_0_Sender_OU_Banned = 0x0000012D,	//301

        /// <summary>Accepted at SMTP level and dropped.</summary>
        SMTP_ACCEPT_DROP = 0x00000190,	//400

        /// <summary>Set by a custom rule; not handed to Exchange.</summary>
        Custom = 0x00000384,	//900

        /// <summary>No status known yet.</summary>
        Unknown = 0x000003E7	//999
    }

    /// <summary>
    /// Exchange server version flags.
    /// </summary>
    [Flags]
    [Serializable]
    public enum ExchangeServerVersion
    {
        /// <summary>Exchange server version not detected.</summary>
        NotDetected = 0,

        /// <summary>Exchange Server 2003.</summary>
        Exchange2003 = 32,

        /// <summary>Exchange Server 2007\2010.</summary>
        Exchange2007_2010 = 512
    }
}
