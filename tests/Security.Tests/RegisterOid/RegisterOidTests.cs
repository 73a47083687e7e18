/*
 * Runs the OID registration program in-process and captures its console output. The registry file
 * it writes is chosen through the OID_REGISTRY_FILE environment variable. The tests check that the
 * three SHA-2 entries end up written once each alongside unrelated lines, and that a failure is
 * printed rather than thrown.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Security.Tests.RegisterOid
{
    public class RegisterOidTests : IDisposable
    {
        private readonly string registry = Path.GetTempFileName();

        public void Dispose()
        {
            // The variable is process-wide, so it is cleared before the temp registry is deleted.
            Environment.SetEnvironmentVariable("OID_REGISTRY_FILE", null);
            File.Delete(registry);
        }

        private static string RunProgram()
        {
            // Console.Out is process-wide, so the capture is always undone in the finally block.
            TextWriter before = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // The entry point is called with an empty argument array, as from a command line
                // with no arguments.
                Assembly.Load("RegisterOidSha256WindowsServer2003").EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetOut(before);
            }
            return output.ToString();
        }

        [Fact]
        public void RegistersTheThreeSha2OidsOnceEach()
        {
            // The registry starts with an unrelated line and an older entry for one of the OIDs.
            // After two runs there are four lines, so the old entry was replaced and the repeat
            // run added nothing.
            File.WriteAllLines(registry, new[] { "1.2.3\tother\tOther", "1.2.840.113549.1.1.11\told\tOld" });
            Environment.SetEnvironmentVariable("OID_REGISTRY_FILE", registry);

            Assert.EndsWith("Starter registering...OK. Done!" + Environment.NewLine, RunProgram());
            RunProgram();

            string[] lines = File.ReadAllLines(registry);
            Assert.Equal(4, lines.Length);
            Assert.Contains("1.2.3\tother\tOther", lines);
            Assert.Contains("1.2.840.113549.1.1.11\tsha256RSA\tSignatureAlgorithm", lines);
            Assert.Contains("1.2.840.113549.1.1.12\tsha384RSA\tSignatureAlgorithm", lines);
            Assert.Contains("1.2.840.113549.1.1.13\tsha512RSA\tSignatureAlgorithm", lines);
        }

        [Fact]
        public void AFailedRegistrationIsPrinted()
        {
            // A path inside a missing directory makes the write fail.
            Environment.SetEnvironmentVariable("OID_REGISTRY_FILE", Path.Combine(registry + ".missing", "registry.txt"));

            string output = RunProgram();
            Assert.Contains("Registering gik skidt: System.IO.DirectoryNotFoundException", output);
            Assert.DoesNotContain("OK. Done!", output);
        }
    }
}
