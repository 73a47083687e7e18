/*
 * Tests the extension methods that copy properties between objects by name, converting each value
 * to the target property's type. Source uses the shapes that the AD FS PowerShell types expose,
 * such as strings, arrays, read-only collections and the PowerShell resource classes. Target uses
 * the project's model types, so each property pair covers one conversion. Both CopyPropertiesTo
 * and CopyPropertiesFrom copy from Source to Target.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SYSATRO.Adfs2;
using Xunit;
using Ps = Microsoft.IdentityServer.PowerShell.Resources;

namespace Security.Tests.Adfs2
{
    public class PropetiesMapperTests
    {
        public class Source
        {
            public string Address { get; set; }
            public Uri[] Uris { get; set; }
            public string[] Names { get; set; }
            public ReadOnlyCollection<string> Level { get; set; }
            public ReadOnlyCollection<string> Values { get; set; }
            public object Flag { get; set; }
            public Ps.ClaimDescription[] Claims { get; set; }
            public Ps.SamlEndpoint[] Endpoints { get; set; }
            public string Id { get; set; }
            public int Number { get; set; }
            public string Excluded { get; set; }
            public Source Inner { get; set; }
        }

        /// <summary>
        /// Each property matches a Source property by name, except LevelList, which the tests show
        /// is filled from Level's collection.
        /// </summary>
        public class Target
        {
            public Uri Address { get; set; }
            public List<Uri> Uris { get; set; }
            public List<string> Names { get; set; }
            public string Level { get; set; }
            public List<string> LevelList { get; set; }
            public string[] Values { get; set; }
            public bool? Flag { get; set; }
            public List<SYSATRO.Adfs2.Resources.ClaimDescription> Claims { get; set; }
            public List<SYSATRO.Adfs2.Resources.SamlEndpoint> Endpoints { get; set; }
            public Guid Id { get; set; }
            public string Number { get; set; }
            public string Excluded { get; set; }
            public Target Inner { get; set; }
        }

        private static Source Filled()
        {
            return new Source
            {
                Address = "http://a.example/",
                Uris = new[] { new Uri("http://b.example/") },
                Names = new[] { "x", "y" },
                Level = new ReadOnlyCollection<string>(new[] { "a", "b", "c" }),
                Values = new ReadOnlyCollection<string>(new[] { "v1", "v2" }),
                Flag = "not a bool",
                Claims = new[] { new Ps.ClaimDescription { ClaimType = "http://schemas.xmlsoap.org/claims/Group", Name = "Group", IsOffered = true } },
                Endpoints = new[] { new Ps.SamlEndpoint { Binding = "POST", Location = new Uri("https://c.example/"), Index = 2, IsDefault = true, Protocol = "SAMLAssertionConsumer" } },
                Id = "5f0c6c8e-7d3a-4f43-9c57-0e4b3b2ec0b1",
                Number = 7,
                Excluded = "kept out"
            };
        }

        [Fact]
        public void ConvertsTheShellTypesToTheModelTypes()
        {
            Target target = new Target();
            // Excluded is named in the exclusion list, so it stays null.
            Filled().CopyPropertiesTo(target, new List<string> { "Excluded" });

            Assert.Equal(new Uri("http://a.example/"), target.Address);
            Assert.Equal(new Uri("http://b.example/"), Assert.Single(target.Uris));
            Assert.Equal(new List<string> { "x", "y" }, target.Names);
            // A read-only collection copied into a string property gives its last item, and the
            // same collection also fills LevelList as a whole.
            Assert.Equal("c", target.Level);
            Assert.Equal(new List<string> { "a", "b", "c" }, target.LevelList);
            Assert.Equal(new[] { "v1", "v2" }, target.Values);
            // A value that cannot become a bool leaves the nullable target null rather than
            // throwing.
            Assert.Null(target.Flag);
            // Each PowerShell claim description and SAML endpoint becomes a model object: the
            // string claim type turns into a Uri, and the other fields are carried over.
            Assert.Equal(new Uri("http://schemas.xmlsoap.org/claims/Group"), Assert.Single(target.Claims).ClaimType);
            Assert.True(target.Claims[0].IsOffered);
            SYSATRO.Adfs2.Resources.SamlEndpoint endpoint = Assert.Single(target.Endpoints);
            Assert.Equal(2, endpoint.Index);
            Assert.Equal(new Uri("https://c.example/"), endpoint.Location);
            // A GUID string is parsed into a Guid, and an int becomes its decimal string.
            Assert.Equal(new Guid("5f0c6c8e-7d3a-4f43-9c57-0e4b3b2ec0b1"), target.Id);
            Assert.Equal("7", target.Number);
            Assert.Null(target.Excluded);
        }

        [Fact]
        public void EmptyOrMissingCollectionsLeaveTheTargetAsItWas()
        {
            Target target = new Target { Level = "kept", Values = new[] { "kept" } };
            Source source = Filled();
            // An empty collection leaves Level as it was and LevelList null. Null arrays and
            // collections leave their targets untouched, whether those held a value or were null.
            source.Level = new ReadOnlyCollection<string>(new string[0]);
            source.Values = null;
            source.Claims = null;
            // A boxed true is copied into the bool? as true.
            source.Flag = true;
            source.Uris = null;
            source.Names = null;
            target.CopyPropertiesFrom(source);

            Assert.Equal("kept", target.Level);
            Assert.Null(target.LevelList);
            Assert.Equal(new[] { "kept" }, target.Values);
            Assert.Null(target.Claims);
            Assert.True(target.Flag);
            // With no exclusion list given, Excluded is copied as well.
            Assert.Equal("kept out", target.Excluded);
            Assert.Null(target.Uris);
            Assert.Null(target.Names);
            // Inner is null in the source, so no nested Target is created.
            Assert.Null(target.Inner);
        }
    }
}
