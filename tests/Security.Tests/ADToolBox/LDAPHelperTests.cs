/*
 * Exercises LDAPHelper's directory calls against a live Samba domain controller. The
 * SambaDirectory fixture seeds the domain once for the whole class with an OU that holds testuser1
 * and testgroup1, and the user is a member of the group. All the tests share that directory and
 * several write to it, so some expected values depend on which objects are under the OU when each
 * test runs.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using SYSATRO.ADToolBox;
using Xunit;

namespace Security.Tests.ADToolBox
{
    /// <summary>
    /// LDAPHelper's public calls that run under Mono's System.DirectoryServices against Samba.
    /// </summary>
    public class LDAPHelperTests : IClassFixture<SambaDirectory>
    {
        /// <summary>
        /// Full DNs of the two objects that the fixture creates under the test OU.
        /// </summary>
        private const string User1 = "cn=testuser1," + SambaDirectory.TestOU;
        private const string Group1 = "cn=testgroup1," + SambaDirectory.TestOU;

        [Fact]
        public void ObjectExistsForAnExistingAndAMissingDN()
        {
            // The Users container exists in the provisioned domain, and the second DN names no
            // object.
            Assert.True(LDAPHelper.ObjectExists(SambaDirectory.Users));
            Assert.False(LDAPHelper.ObjectExists("cn=nobody," + SambaDirectory.Users));
        }

        [Fact]
        public void GetUsersInContainerReadsTheUsersWithCustomAttributes()
        {
            // A one-level search with the all-users filter finds only testuser1, because the group
            // under the OU is filtered out. The extra mail attribute is stored in Attributes under
            // its own name. DNs are compared without regard to case.
            List<User> users = LDAPHelper.GetUsersInContainer(SambaDirectory.TestOU, LDAPSearchFilters.AllUsers, SearchScope.OneLevel, "mail");
            User user = Assert.Single(users);
            Assert.Equal("testuser1", user.SAMAccountName);
            Assert.Equal(User1, user.DistinguishedName, StringComparer.OrdinalIgnoreCase);
            Assert.Equal("testuser1@contosoint.example", user.Attributes["mail"]);
        }

        [Fact]
        public void GetGroupsInContainerReadsCustomAttributes()
        {
            // Domain Admins sits directly in the Users container, and its description is the one
            // Samba provisions, so the test checks only a part of it.
            List<Group> groups = LDAPHelper.GetGroupsInContainer(SambaDirectory.Users, "(&(objectClass=group)(cn=Domain Admins))", SearchScope.OneLevel, "description");
            Group group = Assert.Single(groups);
            Assert.Equal("Domain Admins", group.Name);
            Assert.Contains("Designated administrators", (string)group.Attributes["description"]);
        }

        [Fact]
        public void GetOUByDistinguishedNameAndGetOUsInContainer()
        {
            Assert.Equal("SecurityTests", LDAPHelper.GetOUByDistinguishedName(SambaDirectory.TestOU).OUName);
            // A one-level search under the domain root with an OU filter finds the test OU itself.
            OU ou = Assert.Single(LDAPHelper.GetOUsInContainer(SambaDirectory.Domain, "(ou=SecurityTests)", SearchScope.OneLevel));
            Assert.Equal(SambaDirectory.TestOU, ou.DistinguishedName, StringComparer.OrdinalIgnoreCase);
        }

        [Fact]
        public void GetUserAndGroupByDistinguishedName()
        {
            Assert.Equal("testuser1", LDAPHelper.GetUserByDistinguishedName(User1).SAMAccountName);
            Assert.Equal("testgroup1", LDAPHelper.GetGroupByDistinguishedName(Group1).Name);
            // A DN that names no object makes the lookup throw ApplicationException rather than
            // return null.
            Assert.Throws<ApplicationException>(() => LDAPHelper.GetUserByDistinguishedName("cn=nobody," + SambaDirectory.Users));
        }

        [Fact]
        public void GetMembersAndGetMemberOf()
        {
            // testgroup1 has exactly one member, added by the fixture. GetMemberOf may list more
            // groups, so the test checks only that the group is among them.
            Assert.Equal(User1, Assert.Single(LDAPHelper.GetMembers(Group1)), StringComparer.OrdinalIgnoreCase);
            Assert.Contains(Group1, LDAPHelper.GetMemberOf(User1), StringComparer.OrdinalIgnoreCase);
        }

        [Fact]
        public void SamAccountNameExistsAndUserExist()
        {
            // SamAccountNameExists matches any object, including a group, while UserExist counts
            // only users. So the group's name gives true for the first call and false for the
            // second.
            Assert.True(LDAPHelper.SamAccountNameExists("testgroup1"));
            Assert.False(LDAPHelper.SamAccountNameExists("no-such-name"));
            Assert.True(LDAPHelper.UserExist("Administrator"));
            Assert.False(LDAPHelper.UserExist("testgroup1"));
            // The name is escaped, so a wildcard matches nothing.
            Assert.False(LDAPHelper.UserExist("*"));
        }

        [Fact]
        public void UPNLoginWhenTheConfiguredNameIsAUserPrincipalName()
        {
            // Builds an entry that differs from the default one only in its credentials, so that
            // UPNLogin binds with testuser1's user principal name and password.
            ADToolBoxConfigurationEntry entry = LDAPHelper.Configuration.GetDefaultEntry();
            ADToolBoxConfigurationEntry upnEntry = new ADToolBoxConfigurationEntry();
            upnEntry.LDAPPath = entry.LDAPPath;
            upnEntry.DomainRoot = entry.DomainRoot;
            upnEntry.UserName = "testuser1@contosoint.example";
            upnEntry.Password = "Passw0rd!User1";
            Assert.True(LDAPHelper.UPNLogin(upnEntry));
            // Samba binds Administrator by this name, but the account has no userPrincipalName.
            Assert.False(LDAPHelper.UPNLogin(entry));
            upnEntry.UserName = @"CONTOSOINT\testuser1";
            Assert.False(LDAPHelper.UPNLogin(upnEntry));
        }

        [Fact]
        public void GetDomainPolicyAttribute()
        {
            // Reads minPwdLength from the domain policy; 7 is the value that this Samba domain
            // holds.
            Assert.Equal("7", Convert.ToString(LDAPHelper.GetDomainPolicyAttribute("minPwdLength")));
        }

        [Fact]
        public void SetAttributesOnObjectAndReadBack()
        {
            // Names and values pair up by position. GetAttributesOnObject returns values in the
            // order of the names asked, and its overload with a filter reads the object through
            // that search filter. This test leaves description and title set on testuser1.
            LDAPHelper.SetAttributesOnObject(User1, new[] { "description", "title" }, new object[] { "written by test", "Tester" });
            Assert.Equal("written by test", LDAPHelper.GetSingleStringAttributeOnObject(User1, "description"));
            Assert.Equal(new object[] { "Tester", "written by test" }, LDAPHelper.GetAttributesOnObject(User1, new[] { "title", "description" }));
            Assert.Equal(new object[] { "Tester" }, LDAPHelper.GetAttributesOnObject(User1, "(title=Tester)", new[] { "title" }));
            // Writing to a DN that names no object throws ApplicationException.
            Assert.Throws<ApplicationException>(() => LDAPHelper.SetAttributesOnObject("cn=nobody," + SambaDirectory.Users, new[] { "title" }, new object[] { "x" }));
        }

        [Fact]
        public void SetAttributesOnChildrenCountsTheUpdatedObjects()
        {
            List<string> log = new List<string>();
            // The count is 1 because testgroup1 is the only group directly under the test OU;
            // MoveObject's group is moved out again within its own test. The callback receives
            // progress lines, and the first one names the search base.
            int count = LDAPHelper.SetAttributesOnChildren(SambaDirectory.TestOU, LDAPSearchFilters.AllGroups, SearchScope.OneLevel, "description", "children", delegate(string s) { log.Add(s); });
            Assert.Equal(1, count);
            Assert.Equal("children", LDAPHelper.GetSingleStringAttributeOnObject(Group1, "description"));
            Assert.StartsWith("Searching: " + SambaDirectory.TestOU, log[0]);
        }

        [Fact]
        public void MoveObject()
        {
            // The fixture deletes movedgroup1 before the tests run, so adding it here succeeds
            // even after an earlier run left it in Users.
            SambaDirectory.SambaTool("group add movedgroup1 --groupou=ou=SecurityTests", true);
            LDAPHelper.MoveObject("cn=movedgroup1," + SambaDirectory.TestOU, SambaDirectory.Users);
            Assert.True(LDAPHelper.ObjectExists("cn=movedgroup1," + SambaDirectory.Users));
            Assert.False(LDAPHelper.ObjectExists("cn=movedgroup1," + SambaDirectory.TestOU));
        }

        [Fact]
        public void MakeSamAccountNameSafeReplacesEachIllegalCharacter()
        {
            // Each of / : * and \ becomes an underscore, while dots and hyphens stay. An empty
            // name throws ArgumentException.
            Assert.Equal("a_b_c_d_e", LDAPHelper.MakeSamAccountNameSafe("a/b:c*d\\e"));
            Assert.Equal("plain.name-1", LDAPHelper.MakeSamAccountNameSafe("plain.name-1"));
            Assert.Throws<ArgumentException>(() => LDAPHelper.MakeSamAccountNameSafe(""));
        }
    }
}
