namespace Cysaren.SpamUtils;

/// <summary>
/// Contains SpamAssassin headers that are written to the scanned email.
/// </summary>
public static class SpamMail
{
    /// <summary>
    /// All spam headers written by SpamAssassin.
    /// </summary>
    public static string[] SPAM_HEADERS;
    /// <summary>
    /// Spam assassin heed fields plus subject.
    /// </summary>
    public static string[] Spam_Header_Plus_Subject
    {
        get
        {
            // A fresh array is built on every call, so callers may change it without touching
            // SPAM_HEADERS. Subject is always the last entry.
            string[] headers = new string[SPAM_HEADERS.Length + 1];
            SPAM_HEADERS.CopyTo(headers, 0);
            headers[SPAM_HEADERS.Length] = "Subject:";
            return headers;
        }
    }

    /// <summary>
    /// Static constructor.
    /// </summary>
    static SpamMail()
    {
        // Each entry includes the trailing colon. Callers matching header lines depend on that
        // form.
        SPAM_HEADERS = new string[]{
            "X-Spam-Report:","X-Spam-Summary:", "X-Spam-Status:",
            "X-Spam-Level:", "X-Spam-Checker-Version:", "X-Spam-Flag:"};
    }
}
