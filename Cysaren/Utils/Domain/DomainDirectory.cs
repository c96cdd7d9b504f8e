using System;
using System.Configuration;
using System.DirectoryServices;
using System.Reflection;
using System.Threading.Tasks;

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

        /// <summary>
        /// Milliseconds that an entry or searcher keeps its connection after it is disposed: Mono's
        /// LDAP library ends its reader thread with an unhandled exception when the connection closes
        /// while an answer is read, so it closes once the reader waits for data again.
        /// </summary>
        private const int cCloseDelay = 1000;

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
            return OpenEntry(PathOf(pDistinguishedName), sSettings["DirectoryUser"].Value, sSettings["DirectoryPassword"].Value);
        }

        /// <summary>
        /// The entry at pLdapPath, bound as pUser.
        /// </summary>
        public static DirectoryEntry OpenEntry(string pLdapPath, string pUser, string pPassword)
        {
            return new Entry(pLdapPath, pUser, pPassword);
        }

        /// <summary>
        /// A subtree search of the whole domain.
        /// </summary>
        public static DirectorySearcher CreateSearcher(string pFilter, params string[] pPropertiesToLoad)
        {
            return new Searcher(GetEntry(BaseDN), pFilter, pPropertiesToLoad);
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
    
        private sealed class Entry : DirectoryEntry
        {
            public Entry(string pLdapPath, string pUser, string pPassword)
                : base(pLdapPath, pUser, pPassword)
            {
            }

            protected override void Dispose(bool disposing)
            {
                Task.Delay(cCloseDelay).ContinueWith(t => base.Dispose(disposing));
            }
        }

        private sealed class Searcher : DirectorySearcher
        {
            public Searcher(DirectoryEntry pSearchRoot, string pFilter, string[] pPropertiesToLoad)
                : base(pSearchRoot, pFilter, pPropertiesToLoad)
            {
            }

            protected override void Dispose(bool disposing)
            {
                Task.Delay(cCloseDelay).ContinueWith(t => base.Dispose(disposing));
            }
        }
    }
}
