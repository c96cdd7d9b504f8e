using System;
using System.DirectoryServices;
using Cysaren.Utils.Domain;

namespace Cysaren.ActiveDirectory
{
    /// <summary>
    /// Users and groups of the domain's directory, found by their logon name (sAMAccountName).
    /// </summary>
    public static class ADUser
    {
        /// <summary>
        /// groupType of a global security group.
        /// </summary>
        private const int cGlobalSecurityGroup = unchecked((int)0x80000002);

        /// <summary>
        /// Creates the global security group pName in the container pContainer, given by its
        /// canonical name (corp.local/Users); the domain part names the domain of the settings.
        /// </summary>
        public static ADObjectInfo CreateDomainGroup(string pContainer, string pName)
        {
            string[] parts = pContainer.Split('/');
            string container = DomainDirectory.BaseDN;
            for (int i = 1; i < parts.Length; i++)
                container = "CN=" + parts[i] + "," + container;
            return Create(container, pName, "group", "groupType", cGlobalSecurityGroup.ToString());
        }

        /// <summary>
        /// The user or group whose logon name is pLogonName, or null.
        /// </summary>
        public static ADObjectInfo Find(string pLogonName)
        {
            return DomainDirectory.Call(() =>
            {
                using (DirectorySearcher searcher = DomainDirectory.CreateSearcher("(sAMAccountName=" + EscapeFilterValue(pLogonName) + ")", "sAMAccountName"))
                {
                    SearchResult result = searcher.FindOne();
                    if (result == null)
                        return null;
                    return new ADObjectInfo
                    {
                        LdapPath = DomainDirectory.PathOf(DomainDirectory.DistinguishedNameOf(result.Path)),
                        LogonName = (string)result.Properties["sAMAccountName"][0]
                    };
                }
            });
        }

        public static bool Exists(string pLogonName)
        {
            return Find(pLogonName) != null;
        }

        /// <summary>
        /// Makes the object at pMemberPath a member of the group at pGroupPath.
        /// </summary>
        public static void AddToGroup(string pMemberPath, string pGroupPath)
        {
            DomainDirectory.Call(() =>
            {
                using (DirectoryEntry group = DomainDirectory.GetEntry(DomainDirectory.DistinguishedNameOf(pGroupPath)))
                {
                    group.Properties["member"].Add(DomainDirectory.DistinguishedNameOf(pMemberPath));
                    group.CommitChanges();
                }
                return true;
            });
        }

        /// <summary>
        /// Creates the user pLogonName with pPassword in the domain's Users container.
        /// </summary>
        internal static ADObjectInfo CreateUser(string pLogonName, string pPassword)
        {
            return Create("CN=Users," + DomainDirectory.BaseDN, pLogonName, "user", "sn", pLogonName, "userPassword", pPassword);
        }

        /// <summary>
        /// Whether the directory accepts pPassword for the user at pLdapPath.
        /// </summary>
        internal static bool Authenticate(string pLdapPath, string pPassword)
        {
            try
            {
                return DomainDirectory.Call(() =>
                {
                    using (DirectoryEntry user = DomainDirectory.OpenEntry(pLdapPath, DomainDirectory.DistinguishedNameOf(pLdapPath), pPassword))
                        user.RefreshCache();
                    return true;
                });
            }
            catch (DirectoryServicesCOMException)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the entry CN=pName of pClass in pContainer with the logon name pName and the
        /// further property name/value pairs pProperties.
        /// </summary>
        private static ADObjectInfo Create(string pContainer, string pName, string pClass, params string[] pProperties)
        {
            return DomainDirectory.Call(() =>
            {
                using (DirectoryEntry container = DomainDirectory.GetEntry(pContainer))
                {
                    // The new entry shares the container's connection, which the container closes.
                    DirectoryEntry entry = container.Children.Add("CN=" + pName, pClass);
                    // Mono's Children.Add leaves the class out of the new entry.
                    entry.Properties["objectClass"].Value = pClass;
                    entry.Properties["sAMAccountName"].Value = pName;
                    for (int i = 0; i < pProperties.Length; i += 2)
                        entry.Properties[pProperties[i]].Value = pProperties[i + 1];
                    entry.CommitChanges();
                }
                return new ADObjectInfo { LdapPath = DomainDirectory.PathOf("CN=" + pName + "," + pContainer), LogonName = pName };
            });
        }

        /// <summary>
        /// pValue with the characters that LDAP filters reserve escaped (RFC 4515).
        /// </summary>
        internal static string EscapeFilterValue(string pValue)
        {
            return pValue.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }
    }
}
