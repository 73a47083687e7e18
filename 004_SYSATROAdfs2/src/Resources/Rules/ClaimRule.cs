namespace SYSATRO.Adfs2.Resources.Rules
{
    /// <summary>
    /// One rule of the AD FS claim rule language: its @RuleTemplate and @RuleName, its condition
    /// lines and its issuance statement.
    /// </summary>
    public class ClaimRule
    {
        public string RuleTemplate { get; set; }
        public string RuleName { get; set; }
        public string RuleCondition { get; set; }
        public string IssuanceStatement { get; set; }
    }
}
