namespace Cysaren.ActiveDirectory
{
    /// <summary>
    /// A user or group of the directory: where it is, its logon name and, for a user that was
    /// entered or created, its password.
    /// </summary>
    public class ADObjectInfo
    {
        public string LdapPath { get; set; }

        public string LogonName { get; set; }

        public string Password { get; set; }
    }
}
