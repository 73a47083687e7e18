using System;
using System.Collections.Generic;
using System.Text;

namespace SYSATRO.Adfs2.Resources.Rules
{
    /// <summary>
    /// A claim rule kept as its text, numbered by its place among a trust's rules. Its RuleName is
    /// known from the text at once; Instantiate fills the other parts from the text.
    /// </summary>
    public class ClaimRuleExt : ClaimRule
    {
        private readonly string ruleText;
        private readonly ClaimRule parsed;

        public ClaimRuleExt(StringBuilder ruleText)
        {
            if (ruleText == null)
                throw new ArgumentNullException("ruleText");
            this.ruleText = ruleText.ToString();
            bool success;
            List<ClaimRule> rules = PsAdfs2.ParseClaimRuleLanguage(this.ruleText, out success);
            parsed = rules.Count > 0 ? rules[0] : new ClaimRule();
            RuleName = parsed.RuleName;
        }

        public int Order { get; set; }

        public Guid UniqueId { get; set; }

        /// <summary>
        /// Fills the template, condition and issuance from the rule's text. The claim descriptions
        /// are those of the federation service the text was read from.
        /// </summary>
        public ClaimRuleExt Instantiate(List<ClaimDescription> claimDescriptions)
        {
            if (claimDescriptions == null)
                throw new ArgumentNullException("claimDescriptions");
            RuleTemplate = parsed.RuleTemplate;
            RuleName = parsed.RuleName;
            RuleCondition = parsed.RuleCondition;
            IssuanceStatement = parsed.IssuanceStatement;
            return this;
        }

        /// <summary>
        /// The rule's text followed by one blank line, so that rules joined one after another are
        /// read back as separate rules.
        /// </summary>
        public string ToClaimRuleString()
        {
            return ruleText.TrimEnd(Environment.NewLine.ToCharArray()) + Environment.NewLine + Environment.NewLine;
        }

        public override string ToString()
        {
            return ToClaimRuleString();
        }
    }
}
