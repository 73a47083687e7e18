using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SYSATRO.Adfs2.Resources.Rules
{
    /// <summary>
    /// The "Send LDAP Attributes as Claims" rule: for the user's Windows account name, each mapped
    /// Active Directory attribute is issued as the claim type it is mapped to.
    /// </summary>
    public class LdapClaimsRule : ClaimRule
    {
        public LdapClaimsRule()
        {
            RuleTemplate = "LdapClaims";
            LdapAttributeMapping = new Dictionary<string, ClaimDescription>();
        }

        /// <summary>
        /// AD attribute name to the claim description it is issued as.
        /// </summary>
        public Dictionary<string, ClaimDescription> LdapAttributeMapping { get; set; }

        public override string ToString()
        {
            string types = string.Join(", ", LdapAttributeMapping.Values.Select(d => "\"" + d.ClaimType.AbsoluteUri + "\"").ToArray());
            string attributes = string.Join(",", LdapAttributeMapping.Keys.ToArray());
            StringBuilder rule = new StringBuilder();
            rule.AppendLine("@RuleTemplate = \"" + RuleTemplate + "\"");
            rule.AppendLine("@RuleName = \"" + RuleName + "\"");
            rule.AppendLine("c:[Type == \"http://schemas.microsoft.com/ws/2008/06/identity/claims/windowsaccountname\", Issuer == \"AD AUTHORITY\"]");
            rule.AppendLine(" => issue(store = \"Active Directory\", types = (" + types + "), query = \";" + attributes + ";{0}\", param = c.Value);");
            return rule.ToString();
        }
    }
}
