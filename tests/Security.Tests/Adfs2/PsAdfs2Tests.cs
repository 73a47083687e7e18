/*
 * Exercises each AD FS object kind end to end through the PsAdfs2 calls: claim descriptions,
 * attribute stores, relying party trusts, claims provider trusts and the service properties. Every
 * call reports failure through the shared error field rather than by throwing. The exception is
 * the argument checking in AddAttributeStore. So each step asserts on error before it reads back
 * the result. The seeded configuration is restored before and after every test, which is what
 * makes the absolute counts asserted here hold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SYSATRO.Adfs2;
using SYSATRO.Adfs2.Resources;
using Xunit;

namespace Security.Tests.Adfs2
{
    /// <summary>
    /// Each object kind through PsAdfs2, PsHelper and the AD FS stand-in.
    /// </summary>
    public class PsAdfs2Tests : IDisposable
    {
        /// <summary>
        /// Claim type URI that the claim description test adds, renames and removes; it stays the
        /// lookup key throughout.
        /// </summary>
        private static readonly Uri Department = new Uri("http://contoso.example/claims/department");
        /// <summary>
        /// Receives the out error of each call and is overwritten by every call, so each assertion
        /// reads the error of the call just before it.
        /// </summary>
        private string error;

        public PsAdfs2Tests()
        {
            // xUnit builds a new instance for each test, so this reset gives every test the same
            // seed whatever order the tests run in.
            SeededAdfs.Reset();
        }

        public void Dispose()
        {
            // Resetting again keeps one test's changes from reaching other test classes that read
            // the same configuration.
            SeededAdfs.Reset();
        }

        [Fact]
        public void ClaimDescriptionAddGetSetRemove()
        {
            // As the assertions show, the three flags land in IsAccepted, IsOffered and
            // IsRequired. The count of 4 below is the three seeded descriptions plus this one.
            PsAdfs2.AddClaimDescription("Department", Department, true, false, true, null, out error);
            Assert.Null(error);
            ClaimDescription added = PsAdfs2.GetClaimDescription(Department, out error);
            Assert.Equal("Department", added.Name);
            Assert.True(added.IsAccepted);
            Assert.False(added.IsOffered);
            Assert.True(added.IsRequired);
            Assert.Equal(4, PsAdfs2.GetClaimDescription(out error).Count);

            // A second description with the same name but another URI is refused on the name
            // alone, and the refusal arrives in error rather than as an exception.
            PsAdfs2.AddClaimDescription("Department", new Uri("http://contoso.example/claims/other"), true, true, true, null, out error);
            Assert.Contains("'Department' is already used", error);

            // Renaming keeps the claim type: the single entry found under the new name still
            // carries the original URI.
            PsAdfs2.SetClaimDescription("Department", "Afdeling", out error);
            Assert.Null(error);
            Assert.Equal(Department, Assert.Single(PsAdfs2.GetClaimDescription("Afdeling", out error)).ClaimType);

            PsAdfs2.RemoveClaimDescription(Department, out error);
            Assert.Null(error);
            // Removal by URI also took away the renamed entry, so the removal by name that follows
            // finds nothing.
            Assert.Null(PsAdfs2.GetClaimDescription(Department, out error));
            PsAdfs2.RemoveClaimDescription("Afdeling", out error);
            Assert.Contains("was not found", error);
        }

        [Fact]
        public void AttributeStoreAddGetSetRemove()
        {
            // The configuration is a key/value table whose entries come back unchanged in the
            // store's Configuration. The total of 2 below is the one seeded store plus this one.
            Hashtable configuration = new Hashtable { { "name", "ldap://localhost" } };
            PsAdfs2.AddAttributeStore(configuration, "Directory", null, "LDAP", out error);
            Assert.Null(error);
            AttributeStore store = PsAdfs2.GetAttributeStore("Directory", out error);
            Assert.Equal("LDAP", store.StoreType);
            Assert.Equal("ldap://localhost", store.Configuration["name"]);
            Assert.Equal(2, PsAdfs2.GetAttributeStore(out error).Count);

            // Set both renames the store and replaces its configuration, so the old name no longer
            // resolves.
            PsAdfs2.SetAttributeStore("Directory", "Renamed", new Hashtable { { "name", "ldap://other" } }, out error);
            Assert.Null(error);
            Assert.Null(PsAdfs2.GetAttributeStore("Directory", out error));
            Assert.Equal("ldap://other", PsAdfs2.GetAttributeStore("Renamed", out error).Configuration["name"]);

            PsAdfs2.RemoveAttributeStore("Renamed", out error);
            Assert.Null(error);
            Assert.Null(PsAdfs2.GetAttributeStore("Renamed", out error));
        }

        [Fact]
        public void AddAttributeStoreChecksItsArgumentsBeforeRunning()
        {
            // These three calls throw instead of filling error. Each is rejected: a non-null third
            // argument together with "LDAP", the store type written in other letter case, and a
            // null configuration.
            Assert.Throws<ArgumentException>(() => PsAdfs2.AddAttributeStore(new Hashtable(), "x", "Some.Type, Some", "LDAP", out error));
            Assert.Throws<ArgumentException>(() => PsAdfs2.AddAttributeStore(new Hashtable(), "x", null, "ldap", out error));
            Assert.Throws<ArgumentNullException>(() => PsAdfs2.AddAttributeStore(null, "x", null, "SQL", out error));
        }

        [Fact]
        public void RelyingPartyTrustAddGetSetEnableDisableUpdateRemove()
        {
            // Adding the same trust object a second time is refused because it is already in use,
            // and the refusal is reported through error.
            RelyingPartyTrust trust = new RelyingPartyTrust { Name = "Fabrikam", Identifier = new[] { "urn:federation:fabrikam" }, Enabled = true, TokenLifetime = 60 };
            PsAdfs2.AddRelyingPartyTrust(trust, out error);
            Assert.Null(error);
            PsAdfs2.AddRelyingPartyTrust(trust, out error);
            Assert.Contains("already used", error);

            RelyingPartyTrust read = PsAdfs2.GetRelyingPartyTrustByIdentifier("urn:federation:fabrikam", out error);
            Assert.Equal("Fabrikam", read.Name);
            Assert.Equal(60, read.TokenLifetime);
            Assert.True(read.Enabled);

            // The rule text ends in a newline. The exact comparison below shows that Set and Get
            // keep the text unchanged, trailing newline included.
            read.Notes = "changed";
            read.IssuanceTransformRules = "@RuleName = \"x\"" + Environment.NewLine;
            PsAdfs2.SetRelyingPartyTrust(read, out error);
            Assert.Null(error);
            RelyingPartyTrust changed = PsAdfs2.GetRelyingPartyTrustByName("Fabrikam", out error);
            Assert.Equal("changed", changed.Notes);
            Assert.Equal(read.IssuanceTransformRules, changed.IssuanceTransformRules);

            // Disable by name and enable by identifier act on the same trust, so either kind of
            // lookup addresses it.
            PsAdfs2.DisableRelyingPartyTrustByName("Fabrikam", out error);
            Assert.False(PsAdfs2.GetRelyingPartyTrustByName("Fabrikam", out error).Enabled);
            PsAdfs2.EnableRelyingPartyTrustByIdentifier("urn:federation:fabrikam", out error);
            Assert.True(PsAdfs2.GetRelyingPartyTrustByName("Fabrikam", out error).Enabled);

            // This trust was created without a MetadataUrl, so an update has nothing to fetch from
            // and reports that in error.
            PsAdfs2.UpdateRelyingPartyTrustByName("Fabrikam", out error);
            Assert.Contains("has no MetadataUrl", error);

            PsAdfs2.RemoveRelyingPartyTrustByTargetIdentifier("urn:federation:fabrikam", out error);
            Assert.Null(error);
            Assert.Null(PsAdfs2.GetRelyingPartyTrustByName("Fabrikam", out error));
            // After the removal, only the seeded relying party trust remains.
            Assert.Single(PsAdfs2.GetRelyingPartyTrust(out error));
        }

        [Fact]
        public void ClaimsProviderTrustAddGetSetEnableDisableUpdateRemove()
        {
            // Unlike the relying party trust above, this trust has a MetadataUrl, which is why its
            // update below ends with no error.
            ClaimsProviderTrust trust = new ClaimsProviderTrust
            {
                Name = "Partner",
                Identifier = "http://partner.example/adfs/services/trust",
                Enabled = true,
                MetadataUrl = new Uri("https://partner.example/FederationMetadata.xml")
            };
            // The offered claim list round-trips: it is read back as a single entry under the same
            // name.
            trust.ClaimsOffered.Add(new ClaimDescription { Name = "Group", ClaimType = new Uri("http://schemas.xmlsoap.org/claims/Group"), IsOffered = true });
            PsAdfs2.AddClaimsProviderTrust(trust, out error);
            Assert.Null(error);

            ClaimsProviderTrust read = PsAdfs2.GetClaimsProviderTrustByName("Partner", out error);
            Assert.Equal(trust.Identifier, read.Identifier);
            Assert.Equal("Group", Assert.Single(read.ClaimsOffered).Name);
            Assert.Equal(trust.MetadataUrl, read.MetadataUrl);

            read.Notes = "partner notes";
            PsAdfs2.SetClaimsProviderTrust(read, out error);
            Assert.Null(error);
            Assert.Equal("partner notes", PsAdfs2.GetClaimsProviderTrustByIdentifier(trust.Identifier, out error).Notes);

            // The TargetName and TargetIdentifier variants both address the trust added above.
            PsAdfs2.DisableClaimsProviderTrustByTargetName("Partner", out error);
            Assert.False(PsAdfs2.GetClaimsProviderTrustByName("Partner", out error).Enabled);
            PsAdfs2.EnableClaimsProviderTrustByTargetIdentifier(trust.Identifier, out error);
            Assert.True(PsAdfs2.GetClaimsProviderTrustByName("Partner", out error).Enabled);
            PsAdfs2.UpdateClaimsProviderTrustByTargetName("Partner", out error);
            Assert.Null(error);

            PsAdfs2.RemoveClaimsProviderTrustByTargetName("Partner", out error);
            Assert.Null(error);
            Assert.Empty(PsAdfs2.GetClaimsProviderTrust(out error));
            // After removal, operations on the trust report not found, and neither Set overload
            // re-creates it. Their errors are left unchecked; only the empty list is asserted.
            PsAdfs2.DisableClaimsProviderTrustByTargetName("Partner", out error);
            Assert.Contains("was not found", error);
            PsAdfs2.SetClaimsProviderTrust(read, out error);
            PsAdfs2.SetClaimsProviderTrust("Partner", read, out error);
            Assert.Empty(PsAdfs2.GetClaimsProviderTrust(out error));
        }

        [Fact]
        public void PropertiesGetAndSetSendOnlyWhatChanged()
        {
            Properties properties = PsAdfs2.GetProperties(out error);
            Assert.Null(error);
            Assert.Equal("federation.contoso.example", properties.HostName);
            Assert.Equal(new Uri("http://federation.contoso.example/adfs/services/trust"), properties.Identifier);
            Assert.Equal(new List<string> { "Errors", "Warnings" }, properties.LogLevel);
            Assert.Equal("Contoso", properties.ContactPerson.Company);

            // The write time is taken first, and the thread then sleeps so that any rewrite would
            // carry a later time. Setting unchanged properties must leave that time as it was,
            // meaning nothing was written.
            DateTime written = File.GetLastWriteTimeUtc(SeededAdfs.File);
            System.Threading.Thread.Sleep(20);
            PsAdfs2.SetProperties(properties, out error);
            Assert.Null(error);
            Assert.Equal(written, File.GetLastWriteTimeUtc(SeededAdfs.File));

            // One scalar value and one list entry change. Reading back shows both, while
            // SsoLifetime keeps its seeded 480 because only the changed values are sent.
            properties.HostName = "adfs.contoso.example";
            properties.LogLevel.Add("Information");
            PsAdfs2.SetProperties(properties, out error);
            Assert.Null(error);
            Properties changed = PsAdfs2.GetProperties(out error);
            Assert.Equal("adfs.contoso.example", changed.HostName);
            Assert.Equal(3, changed.LogLevel.Count);
            Assert.Equal(480, changed.SsoLifetime);
        }
    }
}
