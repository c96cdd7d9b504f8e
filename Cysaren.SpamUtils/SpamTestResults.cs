using Cysaren.ExtensionMethods;
using Cysaren.IO;
using Cysaren.Net;
using System;
namespace Cysaren.SpamUtils;

/// <summary>
/// Store results from SpamAssassin test.
/// </summary>
public class SpamTestResults
{
    /// <summary>
    /// Score that indicates that there is a problem
    /// </summary>
    public static double ScanErrorScore
    {
        get
        {
            return NO_VALUE_BEYOND_THIS;
        }
    }

    /// <summary>
    /// This sentinel sits far below any real score, so a result still holding it was never filled
    /// by a scan.
    /// </summary>
    const double NO_VALUE_BEYOND_THIS = -24000;
    double spamScore;
    string spamTestHits;
    string spamHeader;
    string spamMail;

    /// <summary>
    /// Score.
    /// </summary>
    public double Score
    {
        get { return spamScore; }
        set { spamScore = value; }
    }

    /// <summary>
    /// All tests that were hit.
    /// </summary>
    public string TestHits
    {
        get { return spamTestHits; }
        set
        {
            string hits = MailHelpers.DecodeHeaderValue(value);
            // Each "* " starts a new line, and TrimStart then drops the leading newline. For
            // example "* A * B" becomes "A " + newline + "B".
            hits = hits.Replace("* ", Environment.NewLine).TrimStart();
            spamTestHits = hits;
        }
    }

    /// <summary>
    /// The email spam headers. All header in SpamMail.SPAM_HEADERS TYPE.
    /// </summary>
    public string ScannedHeader
    {
        get { return spamHeader; }
        set
        {
            // The false argument is passed so the header keeps its raw line layout while it is
            // decoded.
            spamHeader = MailHelpers.DecodeHeaderValue(value, false);
        }
    }

    /// <summary>
    /// The scanned email.
    /// </summary>
    public string ScannedMail
    {
        get { return spamMail; }
        set { spamMail = value; }
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public SpamTestResults()
    {
        spamScore = NO_VALUE_BEYOND_THIS;
        spamTestHits = String.Empty;
        spamHeader = String.Empty;
        spamMail = String.Empty;
        // Reset repeats the field setup above, so a new instance and a reset instance are in the
        // same state.
        Reset();
    }

    /// <summary>
    /// Reset the test results.
    /// </summary>
    public void Reset()
    {
        spamScore = NO_VALUE_BEYOND_THIS;
        spamTestHits = String.Empty;
        spamHeader = String.Empty;
        spamMail = String.Empty;
    }
}
