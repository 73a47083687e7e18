/*
 * Tests each button of the import form through FormDriver, against the seeded AD FS configuration
 * and a shared test directory. Each test gets a fresh form and a freshly reset configuration.
 * Outcomes are read from three places: the message boxes the driver answered, the status text box,
 * and the configuration read back through PsAdfs2. Input files come either from the examples
 * folder next to the test binaries or from small mapping files written on the spot.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Security.Tests.ADToolBox;
using Security.Tests.Adfs2;
using SYSATRO.Adfs2;
using SYSATRO.Adfs2.Resources;
using Xunit;

namespace Security.Tests.AdfsGroupClaimImport
{
    /// <summary>
    /// Each button of the import window, through the form's own handlers.
    /// </summary>
    public class MainFormFase2Tests : IClassFixture<SambaDirectory>, IDisposable
    {
        private static readonly string Examples = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "examples");
        /// <summary>
        /// Built per test instance, so every test starts with a new, shown form. The directory
        /// fixture, by contrast, is shared by the whole class. Dispose closes the form before
        /// resetting the configuration.
        /// </summary>
        private readonly FormDriver driver = new FormDriver();
        private string error;

        public MainFormFase2Tests()
        {
            SeededAdfs.Reset();
        }

        public void Dispose()
        {
            driver.Dispose();
            SeededAdfs.Reset();
        }

        /// <summary>
        /// Writes a mapping file with one entry whose claim type ends in the property name; for
        /// example, "title" maps to a claim type ending in /claims/title.
        /// </summary>
        private static string Attributes(string adPropertyName)
        {
            return FormDriver.WriteFile("<ArrayOfADPropertyMapping><ADPropertyMapping><ClaimType>http://contoso.example/claims/" + adPropertyName
                + "</ClaimType><ADPropertyName>" + adPropertyName + "</ADPropertyName></ADPropertyMapping></ArrayOfADPropertyMapping>");
        }

        /// <summary>
        /// Reads the issuance rules of the seeded relying party, which is where the imports write.
        /// </summary>
        private string TransformRules()
        {
            return PsAdfs2.GetRelyingPartyTrustByIdentifier("urn:federation:contoso", out error).IssuanceTransformRules;
        }

        [Fact]
        public void EachFileKindLoadsInItsModeAndAWrongKindShowsTheErrorBox()
        {
            // Each mode accepts its own file kind, and the label and list show what was parsed.
            // For example, claims.xml yields one claim and attributes.xml yields two mappings.
            driver.LoadFile("RadioButtonClaimDescriptions", Path.Combine(Examples, "claims.xml"));
            Assert.Empty(driver.Messages);
            Assert.Equal("1", driver.Control<Label>("lblGroupCount").Text);
            driver.LoadFile("RadioGroupClaims", Path.Combine(Examples, "roles.xml"));
            Assert.Equal(new[] { "Admins", "Readers" }, driver.Control<ListView>("listView").Items.Cast<ListViewItem>().Select(i => i.Text));
            driver.LoadFile("RadioCustomClaims", Path.Combine(Examples, "attributes.xml"));
            Assert.Equal("2", driver.Control<Label>("lblGroupCount").Text);

            // Loading the attribute file in group mode raises exactly one error box and leaves the
            // details group disabled.
            driver.LoadFile("RadioGroupClaims", Path.Combine(Examples, "attributes.xml"));
            Assert.StartsWith("Fejl opstået: Filen kan ikke importeres.", Assert.Single(driver.Messages));
            Assert.False(driver.Control<GroupBox>("groupBoxDetails").Enabled);
        }

        [Fact]
        public void TestAdfsConfiguration()
        {
            driver.Click("btnTest");
            Assert.Equal("Information: Test udført med succes", Assert.Single(driver.Messages));

            // Overwriting the configuration file with invalid text makes the same test end in a
            // warning.
            File.WriteAllText(SeededAdfs.File, "not xml");
            driver.Click("btnTest");
            Assert.StartsWith("Advarsel: Test kunne ikke udføres: ", Assert.Single(driver.Messages));
        }

        [Fact]
        public void TestActiveDirectoryChecksTheOU()
        {
            driver.Mode("RadioGroupClaims");
            driver.Click("btnTestAD");
            Assert.Equal("Information: Test udført med succes", Assert.Single(driver.Messages));

            // An OU that does not exist under the test domain turns the check into a warning.
            driver.Control<TextBox>("txtOU").Text = "ou=missing," + SambaDirectory.Domain;
            driver.Click("btnTestAD");
            Assert.StartsWith("Advarsel: Test kunne ikke udføres - verificer", Assert.Single(driver.Messages));
        }

        [Fact]
        public void ImportClaimsAddsTheMissingClaimDescriptions()
        {
            driver.LoadFile("RadioButtonClaimDescriptions", Path.Combine(Examples, "claims.xml"));
            driver.Click("btnImport");

            // The first import adds the claim from the file and logs the addition in the status.
            SYSATRO.Adfs2.Resources.ClaimDescription added = PsAdfs2.GetClaimDescription(new Uri("http://contoso.example/claims/employeeid"), out error);
            Assert.Equal("Employee ID", added.Name);
            Assert.True(added.IsOffered);
            Assert.Contains("Tilføjer Claim Description: http://contoso.example/claims/employeeid", driver.Status);

            driver.Click("btnImport");
            // The status still holds the earlier run's text, so it is split on the connect marker
            // and only the last piece is checked. Nothing is added, and the count stays at the
            // seeded three plus one.
            Assert.DoesNotContain("Tilføjer", driver.Status.Split(new[] { "Opretter forbindelse" }, StringSplitOptions.None).Last());
            Assert.Equal(4, PsAdfs2.GetClaimDescription(out error).Count);
        }

        [Fact]
        public void ImportAttributesMergesOneLdapRuleIntoTheRelyingParty()
        {
            RelyingPartyTrust trust = PsAdfs2.GetRelyingPartyTrustByIdentifier("urn:federation:contoso", out error);
            // An unnamed rule is put in front of the existing rules, so the merge has to keep
            // rules it did not write.
            trust.IssuanceTransformRules = "c:[Type == \"http://contoso.example/claims/unnamed\"] => issue(claim = c);" + Environment.NewLine + Environment.NewLine + trust.IssuanceTransformRules;
            PsAdfs2.SetRelyingPartyTrust(trust, out error);
            string before = TransformRules();
            driver.LoadFile("RadioCustomClaims", Path.Combine(Examples, "attributes.xml"));
            driver.Click("btnImport");

            Assert.Contains("Tilføjer Claim Rule: AD attribute mapping", driver.Status);
            string rules = TransformRules();
            // The existing rules stay as a prefix, trailing whitespace aside. The two mapped
            // attributes are joined into a single LDAP query rule.
            Assert.StartsWith(before.TrimEnd(), rules);
            Assert.Contains("@RuleName = \"AD attribute mapping\"", rules);
            Assert.Contains("query = \";department,mail;{0}\"", rules);
            Assert.NotNull(PsAdfs2.GetClaimDescription(new Uri("http://contoso.example/claims/department"), out error));

            // A second identical import leaves the rules exactly the same and logs no rule line.
            driver.Click("btnImport");
            Assert.DoesNotContain("Claim Rule: AD attribute mapping", driver.Status);
            Assert.Equal(rules, TransformRules());
        }

        [Fact]
        public void ImportAttributesReplacesAChangedRuleInPlace()
        {
            // Two imports use different single-attribute files; the second finds the named rule
            // written by the first and updates it.
            driver.LoadFile("RadioCustomClaims", Attributes("title"));
            driver.Click("btnImport");
            driver.LoadFile("RadioCustomClaims", Attributes("company"));
            driver.Click("btnImport");

            Assert.Contains("Opdaterer Claim Rule: AD attribute mapping", driver.Status);
            bool parsed;
            // Parsing shows exactly the seeded rule and the mapping rule, in that order, so the
            // rule was replaced where it stood and now carries the new attribute. The parsed flag
            // is not checked.
            var rules = PsAdfs2.ParseClaimRuleLanguageExt(TransformRules(), out parsed);
            Assert.Equal(new[] { "Pass through Windows account name", "AD attribute mapping" }, rules.Select(r => r.RuleName));
            Assert.Contains(";company;", rules[1].IssuanceStatement);
        }

        [Fact]
        public void ImportRolesCreatesPrefixedGroupsAsFarAsMonoLets()
        {
            // The Admins group already exists with the prefix applied, so the import has to find
            // it rather than create it.
            SambaDirectory.SambaTool("group add ABC_Admins --groupou=ou=SecurityTests", true);
            string before = TransformRules();
            driver.LoadFile("RadioGroupClaims", Path.Combine(Examples, "roles.xml"));
            driver.Control<TextBox>("txtOU").Text = SambaDirectory.TestOU;
            // The prefix is entered with surrounding spaces. The group names in the status show it
            // trimmed, joined with an underscore, and never applied twice.
            driver.Control<TextBox>("txtPrefix").Text = " ABC ";
            driver.Click("btnImport");

            // Mono's DirectoryEntry cannot write new entries, and returns objectSid as text.
            Assert.Contains("Gruppe kan ikke oprettes: ABC_Readers", driver.Status);
            Assert.Contains("Kan ikke mappe gruppen: ABC_Admins", driver.Status);
            Assert.DoesNotContain("ABC_ABC_", driver.Status);
            // No group could be mapped, so the transform rules stay untouched.
            Assert.Equal(before, TransformRules());
        }

        [Fact]
        public void ImportChecksAFileThenThePartnerThenAdfsThenTheOU()
        {
            // The checks run in this order: file, partner URN, AD FS configuration, then OU. Each
            // failing check stops the import with a single warning.
            driver.Click("btnImport");
            Assert.Equal("Advarsel: Vælg en fil først", Assert.Single(driver.Messages));

            driver.LoadFile("RadioGroupClaims", Path.Combine(Examples, "roles.xml"));
            driver.Control<TextBox>("txtOutgoing").Text = "";
            driver.Click("btnImport");
            Assert.StartsWith("Advarsel: Indtast en URN", Assert.Single(driver.Messages));

            driver.Control<TextBox>("txtOutgoing").Text = "urn:federation:contoso";
            File.WriteAllText(SeededAdfs.File, "not xml");
            driver.Click("btnImport");
            Assert.StartsWith("Advarsel: ADFS konfigurationen kan ikke læses: ", Assert.Single(driver.Messages));

            // The configuration is restored so the run gets past that check and fails on the OU
            // instead. The empty status shows nothing was logged before the checks passed.
            SeededAdfs.Reset();
            driver.Control<TextBox>("txtOU").Text = "ou=missing," + SambaDirectory.Domain;
            driver.Click("btnImport");
            Assert.Equal("Advarsel: Active Directory kan ikke tilgås: Unknown error", Assert.Single(driver.Messages));
            Assert.Equal("", driver.Status);
        }

        [Fact]
        public void CloseAsksFirst()
        {
            // Answering No keeps the form open. Messages is cleared on each click, so the single
            // message after Yes is the second question.
            driver.Click("btnClose", DialogResult.No);
            Assert.Equal("Spørgsmål: Er du sikker på du vil afslutte?", Assert.Single(driver.Messages));
            Assert.False(driver.Form.IsDisposed);

            driver.Click("btnClose", DialogResult.Yes);
            Assert.Single(driver.Messages);
            Assert.True(driver.Form.IsDisposed);
        }
    }
}
