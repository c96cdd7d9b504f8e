using System;
using System.Configuration;
using System.DirectoryServices;
using System.Reflection;

namespace Cysaren.Utils.Domain
{
    /// <summary>
    /// The domain's directory: its server, naming context and the account that binds to it, read
    /// from the appSettings of Cysaren.dll.config (DirectoryServer, DirectoryBaseDN,
    /// DirectoryUser, DirectoryPassword).
    /// </summary>
    public static class DomainDirectory
    {
        /// <summary>
        /// LDAP's result code for insufficient access rights.
        /// </summary>
        private const int cInsufficientAccessRights = 50;

        private static readonly KeyValueConfigurationCollection sSettings =
            ConfigurationManager.OpenExeConfiguration(typeof(DomainDirectory).Assembly.Location).AppSettings.Settings;

        /// <summary>
        /// host:port of the directory server.
        /// </summary>
        public static string Server
        {
            get { return sSettings["DirectoryServer"].Value; }
        }

        /// <summary>
        /// The domain's naming context, e.g. DC=corp,DC=local.
        /// </summary>
        public static string BaseDN
        {
            get { return sSettings["DirectoryBaseDN"].Value; }
        }

        public static string PathOf(string pDistinguishedName)
        {
            return "LDAP://" + Server + "/" + pDistinguishedName;
        }

        /// <summary>
        /// The distinguished name that an LDAP path points at.
        /// </summary>
        public static string DistinguishedNameOf(string pLdapPath)
        {
            return pLdapPath.Substring(pLdapPath.IndexOf('/', "LDAP://".Length) + 1);
        }

        /// <summary>
        /// The entry at pDistinguishedName, bound with the configured account.
        /// </summary>
        public static DirectoryEntry GetEntry(string pDistinguishedName)
        {
            return new DirectoryEntry(PathOf(pDistinguishedName), sSettings["DirectoryUser"].Value, sSettings["DirectoryPassword"].Value);
        }

        /// <summary>
        /// A subtree search of the whole domain.
        /// </summary>
        public static DirectorySearcher CreateSearcher(string pFilter, params string[] pPropertiesToLoad)
        {
            return new DirectorySearcher(GetEntry(BaseDN), pFilter, pPropertiesToLoad);
        }

        /// <summary>
        /// Runs pAction, reporting errors of the LDAP library below Mono's System.DirectoryServices
        /// the way ADSI reports them: DirectoryServicesCOMException, or UnauthorizedAccessException
        /// for a lack of rights.
        /// </summary>
        public static T Call<T>(Func<T> pAction)
        {
            try
            {
                return pAction();
            }
            catch (Exception ex) when (ex.GetType().FullName == "Novell.Directory.Ldap.LdapException")
            {
                int resultCode = (int)ex.GetType().GetProperty("ResultCode").GetValue(ex, null);
                if (resultCode == cInsufficientAccessRights)
                    throw new UnauthorizedAccessException(ex.Message, ex);
                throw new DirectoryServicesCOMException(ex.Message, ex);
            }
        }
    }
}
