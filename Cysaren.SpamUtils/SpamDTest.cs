using Cysaren.ExtensionMethods;
using Cysaren.Net;
using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Threading;
namespace Cysaren.SpamUtils;

/// <summary>
/// Implemetns ISpamtest interface for SpamAssassin.
/// Uses SpamAssassinProtocol to communicate to SpamD.
/// </summary>
public partial class SpamDTest : ISpamTest
{
    /// <summary>
    /// The time every we retry to communicate to SpamD
    /// </summary>
    public const int cSpamCTimeoutWait = 1000;

    /// <summary>
    /// Localhost server name.
    /// </summary>
    public const string cSpamDServerName = "localhost";

    /// <summary>
    /// spamassassin protocol object. This is the one that does the actual connection and protcol to/from spamd
    /// </summary>
    SpamAssassinProtocol spamDProtocol;

    /// <summary>
    /// Last process result.
    /// </summary>
    SpamAssassinProcessResult processResult;

    /// <summary>
    /// Time in milliseconds to wait when connecting to spamd.
    /// </summary>
    int clientTimout;

    /// <summary>
    /// True if we retry with a second timeout with dnsbl
    /// </summary>
    bool retriedSecondTime;

    /// <summary>
    /// Time allowed for spamd to process the email and send results.
    /// </summary>
    public int SpamCTimeOut
    {
        get
        {
            return clientTimout;
        }
        set
        {
            clientTimout = value;
        }
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="pServerName">SpamD server name.</param>
    /// <param name="pServerPort">SpamD server port.</param>
    /// <param name="pUserName">User name to scan the email for.</param>
    public SpamDTest(string pServerName, int pServerPort, string pUserName)
        : this(pServerName, pServerPort, SpamD.cSpamCTimeOut, pUserName)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="pServerName">SpamD server name.</param>
    /// <param name="pServerPort">SpamD server port.</param>
    /// <param name="pClientTimeout">Timout for tests.</param>
    /// <param name="pUserName">User name to scan the email for.</param>
    public SpamDTest(string pServerName, int pServerPort, int pClientTimeout, string pUserName)
    {
        clientTimout = pClientTimeout;
        spamDProtocol = new SpamAssassinProtocol(pServerName, pServerPort);
        spamDProtocol.UserName = pUserName;
    }

    /// <summary>
    /// Scan function.
    /// </summary>
    /// <param name="pMail">Email to scan.</param>
    /// <returns>Test results.</returns>
    public SpamTestResults Scan(Stream pMail)
    {
        return Scan(pMail.ToStringBuilder().ToString());
    }

    /// <summary>
    /// Scan function.       
    //1)  spamd is fine but msg questionable - wait for msg result
    //2) spam timed out - start watchdog - if spamd starts then try again
    //3) spamd port is bad - again refresh port from registry and try
    /// </summary>
    /// <param name="pMail">Email to scan.</param>
    /// <returns>Test resutls.</returns>
    public SpamTestResults Scan(string pMail)
    {
        SpamTestResults results = new SpamTestResults();
        SpamAssassinProcessArgs clientArgs = new SpamAssassinProcessArgs();
        clientArgs.TextToCheck = pMail.ToString();
        DateTime startTime = DateTime.Now;
        // This is the first retry window. With the default 50000 ms it is 50000/2 - 1000 = 24000
        // ms after the start.
        DateTime endTime = startTime.AddMilliseconds(clientTimout / 2 - cSpamCTimeoutWait);
        // Each scan has its second window.
        retriedSecondTime = false;
        // A failure here ends in SpamdTimeoutException. Only SocketException is retried, and any
        // other exception passes straight to the caller.
        processResult = ExecuteProcessEx(spamDProtocol, clientArgs, endTime);
        results.ScannedMail = processResult.ProcessedMessage;
        results.Score = processResult.Score;
        results.ScannedHeader = MailHelpers.GetMailHeader(processResult.ProcessedMessage);
        // Hits come from X-Spam-Report only. TestHits then decodes the value and splits it into
        // lines.
        results.TestHits = MailHelpers.GetHeaderFieldValues(results.ScannedHeader, "X-Spam-Report").Text;
        return results;
    }

    /// <summary>
    /// Recursive helper for Scan function. Executes the process recursively
    /// </summary>
    /// <param name="protocol">SpamAssassinProtocol object</param>
    /// <param name="clientArgs">Arguments to pass to spamAssassin</param>
    /// <param name="endTime">End time when to stop the recursive calls</param>
    /// <returns>SpamAssassinProcessResult result object</returns>
    SpamAssassinProcessResult ExecuteProcessEx(SpamAssassinProtocol protocol,
                                    SpamAssassinProcessArgs clientArgs,
                                    DateTime endTime)
    {
        System.Exception lastError = null;
        try
        {
            return protocol.ExecuteProcess(clientArgs);
        }
        catch (SocketException socketExcep)
        {
            lastError = socketExcep;
        }

        // When the first window expires, one second window of clientTimout/2 is added to the old
        // end time. With the defaults that is 24000 + 25000 = 49000 ms from the start.
        if (endTime <= DateTime.Now)
        {
            if (!retriedSecondTime)
            {
                retriedSecondTime = true;
                return ExecuteProcessEx(protocol, clientArgs, endTime.AddMilliseconds(clientTimout / 2));
            }
            else
            {
                //watch dog has started so we just quit now. Throw exception.
                string msg = string.Format(CultureInfo.InvariantCulture, "Contacting spamd timed out ({0}s).",
                                                (clientTimout / 1000).ToString(CultureInfo.InvariantCulture));
                throw new SpamdTimeoutException(msg, lastError);
            }
        }

        //1) spamd service could be running but not listening we wait for our watch dog to start it later
        //2) spamd service error on this email address. spamd was restared because it was running old
        //sql settings. This spamd instance will was executing the message;
        //3) spamd failed to answer fast enough for a variety of reasons. We wait for the watch dog to start a
        //new instance if needed;
        if (lastError != null)
        {
            // Errors from the restart attempt are swallowed so that the loop keeps retrying until
            // endTime.
            try
            {
                //socket exception - check if service is listening. This might not fix the port
                //of the spamd client so the port might be out of sync. The updater will change this port accordingly.
                //cool - process will restart. Its in the list or its supposed to be
                SpamD.StartService();
            }
            catch (Exception)
            {
            }

            try
            {
                // The port is reread on each failure because spamd may have come back on a
                // different port after a restart.
                protocol.ServerPort = SpamD.ListeningPort;
            }
            catch (Exception)
            {
            }
        }

        // This waits one second between attempts. Each attempt adds a recursion frame, about 49
        // frames with the default timeout.
        Thread.Sleep(cSpamCTimeoutWait);
        return ExecuteProcessEx(protocol, clientArgs, endTime);
    }

    /// <summary>
    /// Learns ham/spam.
    /// </summary>
    /// <param name="pMail">Email to learn.</param>
    /// <param name="pIsSpam">True to learn as spam, false to as ham.</param>
    /// <returns>True if and only if spamd learned the email.</returns>
    public static bool? Learn(string pMail, bool pIsSpam)
    {
        SpamDTest dTest = new SpamDTest();
        return dTest.Learn(pMail, pIsSpam, true);
    }

    /// <summary>
    /// Learns ham/spam.
    /// </summary>
    /// <param name="pMail">Email to learn.</param>
    /// <param name="pIsSpam">True to learn as spam, false to as ham.</param>
    /// <param name="pForgetbeforeTelling">Call sa-learn --forget before learning if this is true.</param>
    /// <returns>True if and only if spamd learned the email.</returns>
    public bool? Learn(string pMail, bool pIsSpam, bool pForgetbeforeTelling)
    {
        SpamAssassinTellArgs args = new SpamAssassinTellArgs();
        args.TextToCheck = pMail;

        // Forgetting first lets a message that was learned earlier with the opposite class be
        // relearned cleanly. The same args object is reused, and only its action changes.
        if (pForgetbeforeTelling)
        {
            args.SetAction(TellAction.ForgetLearnedMessage);
            spamDProtocol.ExecuteTell(args);
        }

        if (pIsSpam)
            args.SetAction(TellAction.LearnMessageAsSpam);
        else
            args.SetAction(TellAction.LearnMessageAsHam);

        SpamAssassinTellResult res = spamDProtocol.ExecuteTell(args);
        // The value is null when spamd does not report whether it stored the message.
        return res.DidSet;
    }
}
