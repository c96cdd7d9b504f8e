namespace Cysaren.SpamUtils;

public partial class SpamDTest
{
    /// <summary>
    /// Constructor for this machine's spamd, at the port of its settings.
    /// </summary>
    public SpamDTest()
        : this(cSpamDServerName, SpamD.ListeningPort, null)
    {
    }
}
