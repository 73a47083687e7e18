/*
 * Seeds the Samba domain for LDAPHelperTests by running samba-tool against the local server as
 * Administrator. The constructor first removes what an earlier run left behind, then creates the
 * test OU, the user, the group and the membership.
 */
using System;
using System.Diagnostics;

namespace Security.Tests.ADToolBox
{
    /// <summary>
    /// The Samba AD DC that stubs/samba-ad.sh starts, and samba-tool to put test objects in it.
    /// </summary>
    public class SambaDirectory
    {
        public const string Domain = "dc=contosoint,dc=example";
        public const string Users = "cn=users," + Domain;
        public const string TestOU = "ou=SecurityTests," + Domain;

        public SambaDirectory()
        {
            // The cleanup may find nothing to delete, so its failures are ignored here, while each
            // creation step must succeed.
            SambaTool("ou delete " + TestOU + " --force-subtree-delete", false);
            SambaTool("group delete movedgroup1", false);
            SambaTool("ou add " + TestOU, true);
            // --userou and --groupou are given the OU without the domain part.
            SambaTool("user add testuser1 Passw0rd!User1 --userou=ou=SecurityTests --mail-address=testuser1@contosoint.example", true);
            SambaTool("group add testgroup1 --groupou=ou=SecurityTests", true);
            SambaTool("group addmembers testgroup1 testuser1", true);
        }

        public static void SambaTool(string arguments, bool mustSucceed)
        {
            ProcessStartInfo start = new ProcessStartInfo("samba-tool", arguments + " -H ldap://localhost -UAdministrator%Passw0rd!Admin");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            using (Process process = Process.Start(start))
            {
                // Both streams are read to the end before the wait, so the exception message
                // carries everything that samba-tool printed.
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (mustSucceed && process.ExitCode != 0)
                    throw new InvalidOperationException("samba-tool " + arguments + ": " + output);
            }
        }
    }
}
