/*
 * Checks how the ADToolBox configuration section is read. Each test but the first builds the
 * section as XML, hands its root element to the section handler's Create and inspects the entries
 * it returns, both by default and by name. The first test reads the section through
 * GetConfiguration instead, so its expected values come from the configuration the test run loads.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using SYSATRO.ADToolBox;
using Xunit;

namespace Security.Tests.ADToolBox
{
    public class ConfigurationTests
    {
        /// <summary>
        /// Create gets no parent or context, only the section element, so these tests exercise the
        /// parsing of that element alone.
        /// </summary>
        private static ADToolBoxConfiguration Load(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return (ADToolBoxConfiguration)new ADToolBoxConfigurationSectionHandler().Create(null, null, document.DocumentElement);
        }

        private const string Target = "<LDAPPath>LDAP://{0}</LDAPPath><DomainRoot>dc={0}</DomainRoot><Authentication><Impersonate>false</Impersonate><UserName>u{0}</UserName><Password>p{0}</Password></Authentication>";

        [Fact]
        public void TheAppConfigSectionIsTheDefaultEntry()
        {
            ADToolBoxConfigurationEntry entry = ADToolBoxConfiguration.GetConfiguration().GetDefaultEntry();
            Assert.Equal("Default", entry.Name);
            Assert.Equal("LDAP://localhost", entry.LDAPPath);
            Assert.Equal("dc=contosoint,dc=example", entry.DomainRoot);
            Assert.Equal("Administrator@contosoint.example", entry.UserName);
            Assert.False(entry.Impersonate);
        }

        [Fact]
        public void SingleTargetIsNamedDefault()
        {
            // Without useMultipleTargets the name attribute is not used and the single entry is
            // called Default; the lookup by "default" shows that names match without regard to
            // case.
            ADToolBoxConfiguration configuration = Load("<ADToolBox name=\"ignored\">" + string.Format(Target, "one") + "</ADToolBox>");
            Assert.False(configuration.UseMultipleTargets);
            Assert.Equal("Default", configuration.GetDefaultEntry().Name);
            Assert.Equal("pone", configuration.GetNamedEntry("default").Password);
        }

        [Fact]
        public void MultipleTargetsAreFoundByNameIgnoringCase()
        {
            // With useMultipleTargets each Entry element becomes one entry and the first one is
            // the default. The second entry leaves out UserName and Password, which its
            // Impersonate value of true allows.
            ADToolBoxConfiguration configuration = Load("<ADToolBox useMultipleTargets=\"true\">"
                + "<Entry name=\"First\">" + string.Format(Target, "one") + "</Entry>"
                + "<Entry name=\"Second\"><LDAPPath>LDAP://two</LDAPPath><DomainRoot>dc=two</DomainRoot><Authentication><Impersonate>true</Impersonate></Authentication></Entry>"
                + "</ADToolBox>");
            Assert.True(configuration.UseMultipleTargets);
            Assert.Equal(2, configuration.GetAllEntries().Count);
            Assert.Equal("First", configuration.GetDefaultEntry().Name);
            ADToolBoxConfigurationEntry second = configuration.GetNamedEntry("SECOND");
            Assert.Equal("LDAP://two", second.LDAPPath);
            Assert.True(second.Impersonate);
            Assert.Null(second.UserName);
            // An unknown name gives null rather than an exception.
            Assert.Null(configuration.GetNamedEntry("third"));
        }

        [Fact]
        public void MissingRequiredValuesThrow()
        {
            // Each load breaks one rule: the first has no LDAPPath, the second has Impersonate
            // false and a user name but no password, and the third has an Impersonate value that
            // is not a boolean.
            Assert.Throws<ApplicationException>(() => Load("<ADToolBox><DomainRoot>dc=x</DomainRoot><Authentication><Impersonate>true</Impersonate></Authentication></ADToolBox>"));
            Assert.Throws<ApplicationException>(() => Load("<ADToolBox><LDAPPath>LDAP://x</LDAPPath><DomainRoot>dc=x</DomainRoot><Authentication><Impersonate>false</Impersonate><UserName>u</UserName></Authentication></ADToolBox>"));
            Assert.Throws<ApplicationException>(() => Load("<ADToolBox><LDAPPath>LDAP://x</LDAPPath><DomainRoot>dc=x</DomainRoot><Authentication><Impersonate>maybe</Impersonate></Authentication></ADToolBox>"));
        }

        [Fact]
        public void AnEncryptedPasswordIsDecrypted()
        {
            // The password is protected with DPAPI for the local machine and then Base64 encoded,
            // which is the form the handler reads when encrypted is True. Only the same machine
            // can unprotect it.
            string encrypted = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes("s3cret"), null, DataProtectionScope.LocalMachine));
            ADToolBoxConfiguration configuration = Load("<ADToolBox><LDAPPath>LDAP://x</LDAPPath><DomainRoot>dc=x</DomainRoot><Authentication><Impersonate>false</Impersonate><UserName>u</UserName>"
                + "<Password encrypted=\"True\">" + encrypted + "</Password></Authentication></ADToolBox>");
            Assert.Equal("s3cret", configuration.GetDefaultEntry().Password);
        }
    }
}
