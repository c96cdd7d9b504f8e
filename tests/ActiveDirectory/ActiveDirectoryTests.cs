/*
 * Tests the Active Directory helpers against a live test directory: the listing of mail addresses,
 * the mailbox count, user lookup by logon name, creating a group and adding a member, and the user
 * control's ValidateData for both selecting an existing user and creating a new one. Tests that
 * create objects never delete them, so each run makes new names, and IsMember checks membership by
 * searching the directory directly rather than through the code under test.
 */
using System;
using System.DirectoryServices;
using Cysaren.ActiveDirectory;
using Cysaren.Utils.Domain;
using Xunit;

namespace Cysaren.Tests.ActiveDirectory
{
    /// <summary>
    /// Against the test domain corp.local that tests/servers.sh serves with slapd from
    /// directory.ldif; new users and groups get unique names, so runs can share the directory.
    /// </summary>
    public class ActiveDirectoryTests
    {
        [Fact]
        public void MailAddressesAreEachMailAndSmtpProxyOnce()
        {
            string[] addresses = ADUtils.MailAddresses.ToArray();
            // Assert.Equal on two arrays compares them element by element, so this test fixes the
            // order in which ADUtils.MailAddresses yields the addresses as well as the set.
            Assert.Equal(new[] { "administrator@corp.local", "postmaster@corp.local", "john.doe@corp.local", "jd@sales.corp.local", "root@corp.local" }, addresses);
        }

        [Fact]
        public void MailboxesCountCountsUsersWithAMailbox()
        {
            // The expected 2 is the number of users in the test directory's data that have a
            // mailbox, so adding such a user there changes this value.
            Assert.Equal(2, ADUtils.MailboxesCount);
        }

        [Fact]
        public void FindAndExistsGoByLogonName()
        {
            // The lookup is made with "JDOE" and the result holds "jdoe", so Find matches the
            // logon name without regard to case and returns the name as it is stored.
            ADObjectInfo user = ADUser.Find("JDOE");
            Assert.Equal("jdoe", user.LogonName);
            // The path is compared without case because the directory may give the DN's attribute
            // names or values in a different case from the one built here.
            Assert.Equal(DomainDirectory.PathOf("CN=John Doe,CN=Users,DC=corp,DC=local"), user.LdapPath, ignoreCase: true);
            Assert.True(ADUser.Exists("Administrator"));
            Assert.False(ADUser.Exists("nobody"));
            // A filter character in the name is taken literally.
            Assert.Null(ADUser.Find("*"));
        }

        [Fact]
        public void CreateDomainGroupThenAddTheUser()
        {
            // The "N" format gives 32 hex digits without dashes; the first 8 are kept, e.g.
            // "ESTMailArchive1a2b3c4d", so the group never collides with groups left behind by
            // earlier runs.
            string name = "ESTMailArchive" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ADObjectInfo group = ADUser.CreateDomainGroup("corp.local/Users", name);
            Assert.Equal(DomainDirectory.PathOf("CN=" + name + ",CN=Users,DC=corp,DC=local"), group.LdapPath);
            ADUser.AddToGroup(ADUser.Find("jdoe").LdapPath, group.LdapPath);
            Assert.True(IsMember("John Doe", name));
            // The installer skips a group that exists already on this error.
            Assert.Throws<DirectoryServicesCOMException>(() => ADUser.CreateDomainGroup("corp.local/Users", name));
        }

        [Fact]
        public void ValidateDataRefusesAUserThatDoesNotValidate()
        {
            ADUserControl control = new ADUserControl();
            control.UserOption = ADUserDialogOption.SelectUserFromAD;
            // Each entry is a logon name and password pair: the right user with a wrong password,
            // an unknown user, and the right user with an empty password. Every one must fail, set
            // a message and leave ADObject null.
            foreach (string[] entry in new[] { new[] { "jdoe", "wrong" }, new[] { "nobody", "Doe123" }, new[] { "jdoe", "" } })
            {
                control.UsernameWithoutAD = entry[0];
                control.PasswordWithoutAD = entry[1];
                Assert.False(control.ValidateData());
                Assert.NotEqual(string.Empty, control.Message);
                Assert.Null(control.ADObject);
            }
            // A new user must not exist yet.
            control.UserOption = ADUserDialogOption.CreateNewUser;
            control.DesiredUser = "jdoe";
            control.PasswordWithoutAD = "Doe123";
            Assert.False(control.ValidateData());
            Assert.Contains("exists", control.Message);
        }

        [Fact]
        public void ValidateDataTakesAnExistingUserOrCreatesANewOne()
        {
            // AddCreatedUserToAdminGroup is what makes the new user below end up in Domain Admins,
            // which is checked after ValidateData.
            ADUserControl control = new ADUserControl { AddCreatedUserToAdminGroup = true };
            control.UserOption = ADUserDialogOption.SelectUserFromAD;
            control.DesiredUser = "jdoe";
            control.PasswordWithoutAD = "Doe123";
            Assert.True(control.ValidateData());
            Assert.Equal("jdoe", control.ADObject.LogonName);
            Assert.Equal("Doe123", control.ADObject.Password);

            string name = "ESTServiceUser" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // PasswordWithoutAD is still "Doe123" from above, so the new user is created with that
            // password, and the later SelectUserFromAD check validates the same user with the same
            // password.
            control.UserOption = ADUserDialogOption.CreateNewUser;
            control.DesiredUser = name;
            Assert.True(control.ValidateData());
            Assert.True(IsMember(name, "Domain Admins"));
            control.UserOption = ADUserDialogOption.SelectUserFromAD;
            Assert.True(control.ValidateData());
            Assert.Equal(name, control.ADObject.LogonName);
        }

        private static bool IsMember(string pUserCn, string pGroup)
        {
            // Both names go into the LDAP filter unescaped, so they must hold no filter special
            // characters, and the user must sit directly under CN=Users of corp.local.
            using (DirectorySearcher searcher = DomainDirectory.CreateSearcher("(&(sAMAccountName=" + pGroup + ")(member=CN=" + pUserCn + ",CN=Users,DC=corp,DC=local))"))
                return searcher.FindOne() != null;
        }
    }
}
