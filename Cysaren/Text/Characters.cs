namespace Cysaren.Text
{
    /// <summary>
    /// Characters of mail and console text; the programs alias it (CRLF).
    /// </summary>
    public static class Characters
    {
    }
}
