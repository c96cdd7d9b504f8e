namespace Cysaren.Utils
{
    public static class Constants
    {
        /// <summary>
        /// Domain part appended to the local part of the company's contact addresses.
        /// </summary>
        public const string EMailAppendix = "@example.com";
    }
}
