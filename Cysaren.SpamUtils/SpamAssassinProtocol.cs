/*
 * Speaks the spamd protocol to check a mail (PROCESS) or teach spamd with it (TELL). Execute
 * builds the request head: the command line, the Content-length of the mail's bytes, an optional
 * User header and any extra headers. It writes the head and the mail on a new TCP connection,
 * half-closes the sending side and reads the whole answer. It then checks the status line, parses
 * the header lines into a case-insensitive dictionary and returns the body that follows the blank
 * line. ExecuteProcess reads a score and ExecuteTell reads two flags from that result.
 */
using Cysaren.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
namespace Cysaren.SpamUtils;

/// <summary>
/// Client of the spamd protocol (SPAMC/1.5): one TCP connection per command.
/// A refused connection surfaces as SocketException; an answer other than 0 (EX_OK) as
/// ProtocolViolationException.
/// </summary>
public class SpamAssassinProtocol
{
    /// <summary>
    /// Sent after the command on the first line of every request.
    /// </summary>
    const string cProtocolVersion = "SPAMC/1.5";

    string serverName;

    public SpamAssassinProtocol(string pServerName, int pServerPort)
    {
        serverName = pServerName;
        ServerPort = pServerPort;
    }

    /// <summary>
    /// User whose settings spamd applies; no User header when empty.
    /// </summary>
    public string UserName { get; set; }

    public int ServerPort { get; set; }

    public SpamAssassinProcessResult ExecuteProcess(SpamAssassinProcessArgs pArgs)
    {
        Dictionary<string, string> headers;
        // PROCESS sends no extra headers; the body returned is the mail as spamd gives it back.
        string body = Execute("PROCESS", pArgs.TextToCheck, new Dictionary<string, string>(), out headers);
        SpamAssassinProcessResult result = new SpamAssassinProcessResult();
        result.ProcessedMessage = body;
        string spam;
        // The score comes from the Spam header first: "True ; 7.5 / 5.0" gives 7.5. Otherwise it
        // comes from the body's X-Spam-Status line, where "score=-1.2" gives -1.2, and Singleline
        // lets that match run across line breaks. If neither matches, Score keeps its default.
        Match score = headers.TryGetValue("Spam", out spam)
            ? Regex.Match(spam, @";\s*(-?[\d.]+)\s*/")
            : Regex.Match(body, @"^X-Spam-Status:.*?score=(-?[\d.]+)", RegexOptions.Multiline | RegexOptions.Singleline);
        if (score.Success)
            result.Score = double.Parse(score.Groups[1].Value, CultureInfo.InvariantCulture);
        return result;
    }

    public SpamAssassinTellResult ExecuteTell(SpamAssassinTellArgs pArgs)
    {
        Dictionary<string, string> request = new Dictionary<string, string>();
        request["Message-class"] = pArgs.MessageClass.ToString();
        // Set and Remove headers are sent only when a location is chosen.
        if (pArgs.SetLocation != Locations.None)
            request["Set"] = LocationWords(pArgs.SetLocation);
        if (pArgs.RemoveLocation != Locations.None)
            request["Remove"] = LocationWords(pArgs.RemoveLocation);
        Dictionary<string, string> headers;
        Execute("TELL", pArgs.TextToCheck, request, out headers);
        SpamAssassinTellResult result = new SpamAssassinTellResult();
        // Only the presence of each header counts; its value is not read.
        result.DidSet = headers.ContainsKey("DidSet");
        result.DidRemove = headers.ContainsKey("DidRemove");
        return result;
    }

    static string LocationWords(Locations pLocations)
    {
        List<string> words = new List<string>();
        if ((pLocations & Locations.Local) != 0)
            words.Add("local");
        if ((pLocations & Locations.Remote) != 0)
            words.Add("remote");
        // Local plus Remote gives "local, remote"; a single flag gives one word.
        return string.Join(", ", words.ToArray());
    }

    /// <summary>
    /// Sends one command with pMail as its body and returns the answer's body and headers.
    /// </summary>
    string Execute(string pCommand, string pMail, Dictionary<string, string> pHeaders, out Dictionary<string, string> pAnswerHeaders)
    {
        // A null mail is sent as an empty body with Content-length 0. The length counts encoded
        // bytes, not characters.
        byte[] mail = StreamExtensions.MailEncoding.GetBytes(pMail ?? string.Empty);
        StringBuilder request = new StringBuilder();
        request.Append(pCommand).Append(' ').Append(cProtocolVersion).Append("\r\n");
        request.Append("Content-length: ").Append(mail.Length.ToString(CultureInfo.InvariantCulture)).Append("\r\n");
        if (!string.IsNullOrEmpty(UserName))
            request.Append("User: ").Append(UserName).Append("\r\n");
        foreach (KeyValuePair<string, string> header in pHeaders)
            request.Append(header.Key).Append(": ").Append(header.Value).Append("\r\n");
        // The blank line ends the head, and the mail bytes follow directly after it.
        request.Append("\r\n");

        string answer;
        using (TcpClient client = new TcpClient())
        {
            client.SendTimeout = client.ReceiveTimeout = SpamD.cSpamCTimeOut;
            client.Connect(serverName, ServerPort);
            NetworkStream stream = client.GetStream();
            byte[] head = StreamExtensions.MailEncoding.GetBytes(request.ToString());
            stream.Write(head, 0, head.Length);
            stream.Write(mail, 0, mail.Length);
            // Closing only the sending side tells spamd the request is complete while the socket
            // stays open for its answer.
            client.Client.Shutdown(SocketShutdown.Send);
            answer = stream.ToStringBuilder().ToString();
        }

        // Anchored at the start of the answer. "SPAMD/1.5 0 EX_OK" gives code "0" and text
        // "EX_OK"; any other code throws.
        Match status = Regex.Match(answer, @"^SPAMD/[\d.]+ (\d+) ([^\r\n]*)");
        if (!status.Success)
            throw new ProtocolViolationException("spamd gave no answer to " + pCommand + ".");
        if (status.Groups[1].Value != "0")
            throw new ProtocolViolationException(string.Format(CultureInfo.InvariantCulture, "spamd answered {0} {1} to {2}.", status.Groups[1].Value, status.Groups[2].Value, pCommand));

        pAnswerHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // The headers end at the first blank line. Without one, the whole answer is parsed as
        // headers and the body is empty. The status line has no colon and is skipped. A repeated
        // header name keeps its last value.
        int end = answer.IndexOf("\r\n\r\n", StringComparison.Ordinal);
        string headerBlock = end < 0 ? answer : answer.Substring(0, end);
        foreach (string line in headerBlock.Split(new[] { "\r\n" }, StringSplitOptions.None))
        {
            int colon = line.IndexOf(':');
            if (colon > 0)
                pAnswerHeaders[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
        }
        return end < 0 ? string.Empty : answer.Substring(end + 4);
    }
}
