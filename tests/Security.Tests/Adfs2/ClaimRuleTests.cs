/*
 * Tests how PsAdfs2 turns claim rule language text into rules. GetRules cuts the text at blank
 * lines, and ParseClaimRuleLanguage reads each piece into a template, name, condition and issuance
 * statement. The Ext variant also numbers the rules and gives each one an id. Rule objects built
 * here print their own text, which is then read back to check that printing and parsing agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SYSATRO.Adfs2;
using SYSATRO.Adfs2.Resources;
using SYSATRO.Adfs2.Resources.Rules;
using Xunit;

namespace Security.Tests.Adfs2
{
    public class ClaimRuleTests : IClassFixture<SeededAdfs>
    {
        private static readonly string NL = Environment.NewLine;

        /// <summary>
        /// A group rule whose printed text carries the EmitGroupClaims template, the SID in its
        /// condition and the given value in its issuance statement.
        /// </summary>
        private static EmitGroupClaimsRule GroupRule(string value)
        {
            return new EmitGroupClaimsRule
            {
                RuleName = "ABC_Admins",
                Sid = "S-1-5-21-1-2-3-1105",
                OutgoingClaimDescription = new ClaimDescription { ClaimType = new Uri("http://schemas.xmlsoap.org/claims/Group") },
                OutgoingClaimValue = value
            };
        }

        [Fact]
        public void GetRulesSplitsOnBlankLines()
        {
            bool success;
            // A blank line closes the rule before it, and each kept line gains a line break. A and
            // B form one rule and C forms another. The second blank line after C yields an empty
            // rule, and D is closed at the end of the text. Null text yields an empty list.
            List<StringBuilder> rules = PsAdfs2.GetRules("A" + NL + "B" + NL + NL + "C" + NL + NL + NL + "D", out success);
            Assert.True(success);
            Assert.Equal(new[] { "A" + NL + "B" + NL, "C" + NL, "", "D" + NL }, rules.Select(r => r.ToString()));
            Assert.Empty(PsAdfs2.GetRules(null, out success));
        }

        [Fact]
        public void ParseClaimRuleLanguageReadsEachPart()
        {
            bool success;
            // The lines between the name and the => line form the condition, joined by line breaks
            // but with no final one. The line that starts with => is the issuance statement. The
            // second rule has no @RuleTemplate, so its template stays null.
            string text = "@RuleTemplate = \"Custom\"" + NL + "@RuleName = \"Two conditions\"" + NL
                + "c:[Type == \"http://a\"]" + NL + " && c2:[Type == \"http://b\"]" + NL + " => issue(claim = c);" + NL + NL
                + "@RuleName = \"Second\"" + NL + "c:[Type == \"http://c\"]" + NL + " => issue(claim = c);" + NL;
            List<ClaimRule> rules = PsAdfs2.ParseClaimRuleLanguage(text, out success);
            Assert.True(success);
            Assert.Equal(2, rules.Count);
            Assert.Equal("Custom", rules[0].RuleTemplate);
            Assert.Equal("Two conditions", rules[0].RuleName);
            Assert.Equal("c:[Type == \"http://a\"]" + NL + " && c2:[Type == \"http://b\"]", rules[0].RuleCondition);
            Assert.Equal(" => issue(claim = c);", rules[0].IssuanceStatement);
            Assert.Null(rules[1].RuleTemplate);
            Assert.Equal("Second", rules[1].RuleName);
        }

        [Fact]
        public void ParseClaimRuleLanguageStopsAtANameWithoutQuotes()
        {
            bool success;
            // A name without quotes ends parsing with success false, and the rules read before it
            // are kept.
            string text = "@RuleName = \"First\"" + NL + " => issue(claim = c);" + NL + NL + "@RuleName = Second" + NL + " => issue(claim = c);";
            List<ClaimRule> rules = PsAdfs2.ParseClaimRuleLanguage(text, out success);
            Assert.False(success);
            Assert.Equal("First", Assert.Single(rules).RuleName);
        }

        [Fact]
        public void ParseClaimRuleLanguageExtNumbersTheRulesInOrder()
        {
            bool success;
            // Two blank lines between rules yield an empty piece. The Ext parser skips it, so the
            // order numbers run 1 and 2 with no gap. Text of only whitespace gives no rules and
            // still succeeds.
            string text = GroupRule("Admins").ToString() + NL + NL + NL + "@RuleName = \"Other\"" + NL + " => issue(claim = c);" + NL;
            List<ClaimRuleExt> rules = PsAdfs2.ParseClaimRuleLanguageExt(text, out success);
            Assert.True(success);
            Assert.Equal(new[] { 1, 2 }, rules.Select(r => r.Order));
            Assert.Equal(new[] { "ABC_Admins", "Other" }, rules.Select(r => r.RuleName));
            Assert.Equal("EmitGroupClaims", rules[0].RuleTemplate);
            Assert.NotEqual(rules[0].UniqueId, rules[1].UniqueId);

            Assert.Empty(PsAdfs2.ParseClaimRuleLanguageExt("  " + NL, out success));
            Assert.True(success);
        }

        [Fact]
        public void RuleTextsReadBackIntoTheSameRules()
        {
            // The attributes are mapped to claim types in the order they are added, and that order
            // sets both the types list and the attribute list in the query.
            LdapClaimsRule ldapRule = new LdapClaimsRule { RuleName = "AD attributes" };
            ldapRule.LdapAttributeMapping.Add("mail", new ClaimDescription { ClaimType = new Uri("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress") });
            ldapRule.LdapAttributeMapping.Add("department", new ClaimDescription { ClaimType = new Uri("http://contoso.example/claims/department") });
            ClaimRuleExt group = new ClaimRuleExt(new StringBuilder(GroupRule("Admins").ToString()));
            ClaimRuleExt ldap = new ClaimRuleExt(new StringBuilder(ldapRule.ToString()));
            Assert.Equal("ABC_Admins", group.RuleName);
            Assert.Equal("AD attributes", ldap.RuleName);

            // The two printed rules, joined together, parse back into two rules whose printed text
            // equals each original's ToString.
            string text = group.ToClaimRuleString() + ldap.ToClaimRuleString();
            bool success;
            List<ClaimRuleExt> rules = PsAdfs2.ParseClaimRuleLanguageExt(text, out success);
            Assert.Equal(new[] { group.ToString(), ldap.ToString() }, rules.Select(r => r.ToClaimRuleString()));
            Assert.Contains("Value == \"S-1-5-21-1-2-3-1105\"", rules[0].RuleCondition);
            Assert.Equal(" => issue(Type = \"http://schemas.xmlsoap.org/claims/Group\", Value = \"Admins\", Issuer = c.Issuer, OriginalIssuer = c.OriginalIssuer, ValueType = c.ValueType);", rules[0].IssuanceStatement);
            Assert.Equal(" => issue(store = \"Active Directory\", types = (\"http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress\", \"http://contoso.example/claims/department\"), query = \";mail,department;{0}\", param = c.Value);", rules[1].IssuanceStatement);
            // Rules that differ only in the value they emit print differently.
            Assert.NotEqual(group.ToString(), new ClaimRuleExt(new StringBuilder(GroupRule("Others").ToString())).ToString());
        }
    }
}
