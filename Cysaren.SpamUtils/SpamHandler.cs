namespace Cysaren.SpamUtils
{
    using System;
    using System.IO;

    public enum TellAction
    {
        /// <summary>
        /// Blacklist the message
        /// </summary>
        LearnMessageAsSpam,
        /// <summary>
        /// Whitelist the message
        /// </summary>
        LearnMessageAsHam,
        /// <summary>
        ///  Unwhitelist the message.
        /// </summary>
        ForgetLearnedMessage,
        ReportSpamMessage,
        RevokeHamMessage,
        ReportSpamMessageWithoutBayes,
        RevokeHamMessageWithoutBayes
    }

    public enum MessageClass
    {
        /// <summary>
        /// The explicit values fix the numeric mapping, so spam casts to 0 and ham to 1 wherever
        /// these are stored as integers.
        /// </summary>
        spam = 0,
        ham = 1
    }

    /// <summary>
    /// Flags lets values combine bitwise, so Both (3) equals Local | Remote (1 | 2), and None (0)
    /// means no bit is set.
    /// </summary>
    [Flags]
    public enum Locations
    {
        None = 0,
        Local = 1,
        Remote = 2,
        Both = 3
    }

    public interface ISpamTest
    {
        SpamTestResults Scan(Stream pMail);
    }
}
