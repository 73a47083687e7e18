/*
 * Console entry point that runs one registration call and prints a start message, then either a
 * completion message or the caught exception's text.
 */
using System;
using Security.Cryptography;

namespace RegisterOidSha256WindowsServer2003
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            try
            {
                Console.WriteLine("Starter registering...");
                Oid2.RegisterSha2OidInformationForRsa();
                Console.WriteLine("Starter registering...OK. Done!");
            }
            catch (Exception ex)
            {
                // The exception is printed rather than rethrown, so the process still exits
                // normally with code zero.
                Console.WriteLine("Registering gik skidt: " + ex);
            }
        }
    }
}
