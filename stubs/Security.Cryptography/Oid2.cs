// Stand-in for CLR Security's Security.Cryptography.Oid2 (not served by NuGet). Windows keeps
// OID information in its registry; here a plain text file stands for it, one line per OID:
// "<oid>\t<name>\t<group>". The file is named by the environment variable OID_REGISTRY_FILE,
// else OidRegistry.txt beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace Security.Cryptography
{
    public static class Oid2
    {
        private const string SignatureAlgorithmGroup = "SignatureAlgorithm";

        /// <summary>
        /// Registers the RSA signature OIDs for SHA-256, SHA-384 and SHA-512; an OID already
        /// registered is replaced, not repeated.
        /// </summary>
        public static void RegisterSha2OidInformationForRsa()
        {
            Register("1.2.840.113549.1.1.11", "sha256RSA");
            Register("1.2.840.113549.1.1.12", "sha384RSA");
            Register("1.2.840.113549.1.1.13", "sha512RSA");
        }

        private static string RegistryFile
        {
            get
            {
                string file = Environment.GetEnvironmentVariable("OID_REGISTRY_FILE");
                return string.IsNullOrEmpty(file) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OidRegistry.txt") : file;
            }
        }

        private static void Register(string oid, string friendlyName)
        {
            List<string> lines = new List<string>();
            if (File.Exists(RegistryFile))
            {
                foreach (string line in File.ReadAllLines(RegistryFile))
                {
                    if (!line.StartsWith(oid + "\t", StringComparison.Ordinal))
                        lines.Add(line);
                }
            }
            lines.Add(oid + "\t" + friendlyName + "\t" + SignatureAlgorithmGroup);
            File.WriteAllLines(RegistryFile, lines);
        }
    }
}
