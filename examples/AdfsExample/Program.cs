/*
 * Console example of PsAdfs2: it lists the claim descriptions and relying party trusts, adds a
 * Department claim description, then fetches the trust with identifier urn:federation:contoso and
 * prints each of its issuance transform rules as parsed by ParseClaimRuleLanguageExt.
 */
using System;
using SYSATRO.Adfs2;
using SYSATRO.Adfs2.Resources;
using SYSATRO.Adfs2.Resources.Rules;

namespace AdfsExample
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            string error;
            foreach (ClaimDescription description in PsAdfs2.GetClaimDescription(out error))
                Console.WriteLine("Claim description: {0} ({1})", description.Name, description.ClaimType);

            foreach (RelyingPartyTrust trust in PsAdfs2.GetRelyingPartyTrust(out error))
                Console.WriteLine("Relying party trust: {0} ({1})", trust.Name, string.Join(", ", trust.Identifier));

            // Every call reports through the same out error variable and overwrites it, so the
            // variable is read right after this call; a null error is printed as OK.
            PsAdfs2.AddClaimDescription("Department", new Uri("http://contoso.example/claims/department"), true, true, false, "Added by the example", out error);
            Console.WriteLine("Add claim description Department: {0}", error ?? "OK");

            RelyingPartyTrust contoso = PsAdfs2.GetRelyingPartyTrustByIdentifier("urn:federation:contoso", out error);
            bool parsed;
            foreach (ClaimRuleExt rule in PsAdfs2.ParseClaimRuleLanguageExt(contoso.IssuanceTransformRules, out parsed))
                Console.WriteLine("Issuance transform rule {0}: {1}{2}", rule.Order, rule.RuleName, rule.IssuanceStatement);
        }
    }
}
