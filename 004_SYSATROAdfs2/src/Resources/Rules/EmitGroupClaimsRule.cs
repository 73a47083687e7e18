using System;
using System.Text;

namespace SYSATRO.Adfs2.Resources.Rules
{
    /// <summary>
    /// The "Send Group Membership as a Claim" rule: users in the group with the given SID get the
    /// outgoing claim with the outgoing value.
    /// </summary>
    public class EmitGroupClaimsRule : ClaimRule
    {
        public EmitGroupClaimsRule()
        {
            RuleTemplate = "EmitGroupClaims";
        }

        public string Sid { get; set; }

        public ClaimDescription OutgoingClaimDescription { get; set; }

        public string OutgoingClaimValue { get; set; }

        public override string ToString()
        {
            StringBuilder rule = new StringBuilder();
            rule.AppendLine("@RuleTemplate = \"" + RuleTemplate + "\"");
            rule.AppendLine("@RuleName = \"" + RuleName + "\"");
            rule.AppendLine("c:[Type == \"http://schemas.microsoft.com/ws/2008/06/identity/claims/groupsid\", Value == \"" + Sid + "\", Issuer == \"AD AUTHORITY\"]");
            rule.AppendLine(" => issue(Type = \"" + OutgoingClaimDescription.ClaimType.AbsoluteUri + "\", Value = \"" + OutgoingClaimValue + "\", Issuer = c.Issuer, OriginalIssuer = c.OriginalIssuer, ValueType = c.ValueType);");
            return rule.ToString();
        }
    }
}
