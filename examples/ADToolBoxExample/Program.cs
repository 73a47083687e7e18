/*
 * Console example of ADToolBox: it prints the default configuration entry's name, LDAP path and
 * user name, then checks whether a fixed users container exists. It then lists the distinguished
 * names of the users and the groups directly in that container; SearchScope.OneLevel leaves out
 * objects in containers below it.
 */
using System;
using System.DirectoryServices;
using SYSATRO.ADToolBox;

namespace ADToolBoxExample
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            const string container = "cn=users,dc=contosoint,dc=example";
            ADToolBoxConfigurationEntry entry = ADToolBoxConfiguration.GetConfiguration().GetDefaultEntry();
            Console.WriteLine("Configuration {0}: {1} as {2}", entry.Name, entry.LDAPPath, entry.UserName);
            Console.WriteLine("{0} exists: {1}", container, LDAPHelper.ObjectExists(container));

            foreach (User user in LDAPHelper.GetUsersInContainer(container, LDAPSearchFilters.AllUsers, SearchScope.OneLevel))
                Console.WriteLine("User:  " + user.DistinguishedName);

            foreach (Group group in LDAPHelper.GetGroupsInContainer(container, LDAPSearchFilters.AllGroups, SearchScope.OneLevel))
                Console.WriteLine("Group: " + group.DistinguishedName);
        }
    }
}
