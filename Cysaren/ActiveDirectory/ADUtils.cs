using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using Cysaren.Utils;
using Cysaren.Utils.Domain;

namespace Cysaren.ActiveDirectory
{
    /// <summary>
    /// The mail addresses and mailboxes of the domain's directory.
    /// </summary>
    public static class ADUtils
    {
        private const string cSmtpPrefix = "smtp:";

        /// <summary>
        /// Every SMTP address of the directory, once: each mail and each smtp: proxy address
        /// (SMTP: marks the primary one).
        /// </summary>
        public static StringCollectionEx MailAddresses
        {
            get { return MailAddressesMatching("(|(mail=*)(proxyAddresses=smtp:*))"); }
        }

        /// <summary>
        /// The SMTP addresses of the user pLogonName, or null where the directory has no such user.
        /// </summary>
        public static StringCollectionEx MailAddressesOf(string pLogonName)
        {
            return ADUser.Exists(pLogonName) ? MailAddressesMatching("(sAMAccountName=" + ADUser.EscapeFilterValue(pLogonName) + ")") : null;
        }

        /// <summary>
        /// Each mail and smtp: proxy address, once, of the entries that pFilter finds.
        /// </summary>
        private static StringCollectionEx MailAddressesMatching(string pFilter)
        {
            return DomainDirectory.Call(() =>
            {
                StringCollectionEx addresses = new StringCollectionEx();
                HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                using (DirectorySearcher searcher = DomainDirectory.CreateSearcher(pFilter, "mail", "proxyAddresses"))
                using (SearchResultCollection results = searcher.FindAll())
                {
                    foreach (SearchResult result in results)
                    {
                        foreach (string mail in Values(result, "mail"))
                            if (seen.Add(mail))
                                addresses.Add(mail);
                        foreach (string proxy in Values(result, "proxyAddresses"))
                            if (proxy.StartsWith(cSmtpPrefix, StringComparison.OrdinalIgnoreCase) && seen.Add(proxy.Substring(cSmtpPrefix.Length)))
                                addresses.Add(proxy.Substring(cSmtpPrefix.Length));
                    }
                }
                return addresses;
            });
        }

        /// <summary>
        /// The values of pProperty in pResult; Mono gives none for a property the entry lacks.
        /// </summary>
        private static IEnumerable Values(SearchResult pResult, string pProperty)
        {
            return pResult.Properties.Contains(pProperty) ? pResult.Properties[pProperty] : (IEnumerable)new string[0];
        }

        /// <summary>
        /// The number of users with an Exchange mailbox (homeMDB).
        /// </summary>
        public static int MailboxesCount
        {
            get
            {
                return DomainDirectory.Call(() =>
                {
                    using (DirectorySearcher searcher = DomainDirectory.CreateSearcher("(&(objectClass=user)(homeMDB=*))", "cn"))
                    using (SearchResultCollection results = searcher.FindAll())
                        return results.Count;
                });
            }
        }
    }
}
