/*
 * Windows Forms tool that loads one of three XML list formats into a list view and writes the
 * entries into AD FS and, for roles, into Active Directory. The checked radio button picks the
 * mode: claim descriptions are created in AD FS if absent; attribute mappings become one LDAP
 * claim rule merged into a relying party's issuance rules; role entries become AD groups under an
 * OU plus one group claim rule per group on that relying party. BtnBrowseClick fills the list view
 * with deserialized objects kept in each item's Tag, and BtnImportClick checks preconditions and
 * then runs the import for the current mode. A mode change clears the list so that Tag types match
 * what the import methods cast to. Progress and most errors are appended to txtStatus rather than
 * thrown.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.DirectoryServices;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using SYSATRO.Adfs2;
using SYSATRO.Adfs2.Resources;
using SYSATRO.Adfs2.Resources.Rules;
using SYSATRO.ADToolBox;

#endregion

namespace SYSATRO.AdfsGroupClaimImport
{
    /// <summary>
    /// Keeps its working state in fields: loaded entries live as Tag objects on listView items,
    /// txtStatus is the running log, and _prefixString and _oldFederationUrl carry values between
    /// handlers.
    /// </summary>
    public class MainFormFase2 : Form
    {
        /// <summary>
        /// Set by ImportGroups from txtPrefix (trimmed, with '_' appended when missing) and read by
        /// CreateOutgoingClaimMappings to strip the prefix back off, so ImportGroups must assign it
        /// before the mapping step runs. Empty means no prefix.
        /// </summary>
        private string _prefixString = string.Empty;
        #region Klasser til deserialisering

        /// <summary>
        /// Orders claim description entries by ClaimType for display; string.Compare treats a null
        /// ClaimType as smaller than any non-null one, so entries without a type sort first.
        /// </summary>
        public class ClaimDescriptionComparer : IComparer<ClaimDescription>
        {
            public int Compare(ClaimDescription x, ClaimDescription y)
            {
                if (x == null)
                {
                    throw new ArgumentNullException("x");
                }

                if (y == null)
                {
                    throw new ArgumentNullException("y");
                }

                return string.Compare(x.ClaimType, y.ClaimType);
            }
        }

        /// <summary>
        /// Shape of one entry in a claim description XML file read with XmlSerializer, so it keeps
        /// public settable properties and an implicit parameterless constructor. It shares its name
        /// with Adfs2.Resources.ClaimDescription, which is why the AD FS type is written fully
        /// qualified elsewhere in this class.
        /// </summary>
        public class ClaimDescription
        {
            public string ClaimType { get; set; }

            public string Name { get; set; }

            public string Notes { get; set; }

            /// <summary>
            /// IsOffered and IsAccepted stay strings here; ImportClaimDescriptions turns them into
            /// booleans with bool.Parse, which accepts only 'true' or 'false' in any case, ignores
            /// surrounding whitespace and throws for any other text or a missing element.
            /// </summary>
            public string IsOffered { get; set; }

            public string IsAccepted { get; set; }
        }

        /// <summary>
        /// Same ordering as ClaimDescriptionComparer, applied to attribute mappings: by ClaimType,
        /// with null types first.
        /// </summary>
        public class ADPropertyMappingComparer : IComparer<ADPropertyMapping>
        {
            public int Compare(ADPropertyMapping x, ADPropertyMapping y)
            {
                if (x == null)
                {
                    throw new ArgumentNullException("x");
                }

                if (y == null)
                {
                    throw new ArgumentNullException("y");
                }

                return string.Compare(x.ClaimType, y.ClaimType);
            }
        }

        /// <summary>
        /// One row of an attribute mapping file: the claim type URI to issue and the AD attribute
        /// whose value feeds it. ImportProperties skips rows where either is empty.
        /// </summary>
        public class ADPropertyMapping
        {
            public string ClaimType { get; set; }

            public string ADPropertyName { get; set; }
        }

        #endregion
        private Button btnClose;
        private Button btnBrowse;
        private GroupBox groupBoxDetails;
        private Label label2;
        private Label lblGroupCount;
        private ListView listView;
        private ColumnHeader columnHeaderName;
        private GroupBox groupBoxAdfs;
        /// <summary>
        /// Last relying party identifier kept outside custom claims mode; it is restored into
        /// txtOutgoing when claim description mode is chosen. TxtOutgoingTextChanged keeps it
        /// current.
        /// </summary>
        private string _oldFederationUrl = "urn:federation:contoso";
        private Button btnTest;
        private OpenFileDialog openFileDialog;
        /// <summary>
        /// Constructor
        /// </summary>
        public MainFormFase2()
        {
            // The controls must exist before the title and their enabled states are touched below.
            InitializeComponent();
            // Any failure while reading the Version setting is swallowed, so a bad config file
            // still leaves a usable form that keeps the designer's title.
            try
            {
                if (ConfigurationManager.AppSettings["Version"] != null && ConfigurationManager.AppSettings["Version"].Equals("IDENTIFY"))
                {
                    Text = "Importapplikation: Import af Safewhere*Identify SP til AD FS 3.0 IdP";
                }
            }
            catch (Exception)
            {
            }

            // The designer checks the claim descriptions radio before wiring its handler, so no
            // event fires for it; this call applies that mode, leaving the OU, prefix and partner
            // fields disabled.
            EnsureEnablingOfControls();
        }

        #region Evnt. håndtering og instansvariabler

        /// <summary>
        /// The radio button that last triggered EnsureEnablingOfControls; it is compared by Name so
        /// that a repeated event from the same sender is skipped.
        /// </summary>
        private object _currentSender;
        private Button btnTestAD;
        private Button btnImport;
        private TextBox txtStatus;
        private TextBox txtPrefix;
        private Label label4;
        private TextBox txtOU;
        private Label label3;
        private Label label1;
        private TextBox textBox1;
        private TextBox txtOutgoing;
        private RadioButton RadioCustomClaims;
        private RadioButton RadioGroupClaims;
        private GroupBox groupBox1;
        private Label label5;
        private RadioButton RadioButtonClaimDescriptions;

        /// <summary>
        /// Serializes a merged rule list back into claim rule language text for the relying party.
        /// Only ClaimRuleExt entries are written and other objects are dropped. Trailing CR and LF
        /// characters are trimmed and exactly one Environment.NewLine is added, so text ending in
        /// two line breaks ends in one; an empty or fully skipped list yields just a newline.
        /// </summary>
        private static string GetRulesString(IEnumerable<object> rules)
        {
            var sb = new StringBuilder();
            foreach (object r in rules)
            {
                if (r is ClaimRuleExt)
                {
                    sb.Append(((ClaimRuleExt)r).ToClaimRuleString());
                }
            }
            return (sb.ToString().TrimEnd(Environment.NewLine.ToCharArray()) + Environment.NewLine);
        }

        /// <summary>
        /// Probes AD FS by reading the federation service properties. Success needs both an empty
        /// errorText and a non-null result; either failure becomes an exception that is handed back
        /// through ex with false.
        /// </summary>
        private static bool TestAdfsConfigurationPath(out Exception ex)
        {
            // Preset so that ex is never null on return, even on paths that do not assign it, for
            // callers that print ex.Message.
            ex = new ApplicationException("Unknown error");
            try
            {
                string errorText;
                Adfs2.Resources.Properties federationServiceProperties = PsAdfs2.GetProperties(out errorText);
                if (!string.IsNullOrEmpty(errorText))
                {
                    throw new Exception(errorText);
                }
                if (federationServiceProperties == null)
                {
                    throw new Exception("Cannot retreive the AD FS 3.0 Federation Service Properties");
                }
                return true;
            }
            catch (Exception exception)
            {
                ex = exception;
                return false;
            }
        }

        /// <summary>
        /// Checks that the distinguished name in txtOU exists in the directory. An empty field
        /// returns false before any LDAP call and leaves ex as the preset 'Unknown error'; lookup
        /// exceptions come back through ex instead of propagating.
        /// </summary>
        private bool TestActiveDirectoryConnection(out Exception ex)
        {
            ex = new ApplicationException("Unknown error");
            if (string.IsNullOrEmpty(txtOU.Text))
            {
                return false;
            }
            try
            {
                string ouPath = txtOU.Text;
                return LDAPHelper.ObjectExists(ouPath);
            }
            catch (Exception exception)
            {
                ex = exception;
                return false;
            }
        }

        /// <summary>
        /// Creates one AD group per pair, named by the pair's Value (the prefixed name), under
        /// ouPath. Each failure is logged and the loop goes on, so one bad name does not stop the
        /// rest; the mapping step afterwards still receives every name and only maps groups it can
        /// find.
        /// </summary>
        private void CreateGroupsInActiveDirectory(IEnumerable<KeyValuePair<string, string>> groupNameList, string ouPath)
        {
            foreach (KeyValuePair<string, string> groupName in groupNameList)
            {
                try
                {
                    LDAPHelper.CreateGroup(ouPath, groupName.Value);
                    txtStatus.AppendText("Gruppe oprettet i AD: " + groupName.Value + Environment.NewLine);
                }
                catch (Exception ex)
                {
                    txtStatus.AppendText("Gruppe kan ikke oprettes: " + groupName.Value + " error: " + ex.Message + Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// Adds or updates one group claim rule per AD group on the relying party named in
        /// txtOutgoing. It loads the group claim description named by the default_claim_description
        /// setting, then the trust and its current issuance rules, builds a rule from each group's
        /// SID, merges the new rules into the existing list by rule name, and writes the result
        /// back only when something changed. The nested try blocks let Error report which of the
        /// lookups failed.
        /// </summary>
        private void CreateOutgoingClaimMappings(IEnumerable<KeyValuePair<string, string>> groupNameList, string ouPath, string urnOfTrustingRealm)
        {
            // ParseClaimRuleLanguageExt sets this to report whether the existing rules could be
            // read.
            bool clRulesExtractedOk = false;
            txtStatus.AppendText("Opretter forbindelse til ADFS føderationspartner: " + urnOfTrustingRealm + ", vent venligst." + Environment.NewLine);
            string errorText;
            // A missing setting makes new Uri throw, and the outermost catch reports that through
            // Error.
            string groupClaimDescriptionUri = ConfigurationManager.AppSettings["default_claim_description"];

            try
            {
                Adfs2.Resources.ClaimDescription groupClaimDescription = PsAdfs2.GetClaimDescription(new Uri(groupClaimDescriptionUri), out errorText);
                // Error text and a null result are checked separately; either one ends the method
                // with a warning before anything is changed in AD FS.
                if (!string.IsNullOrEmpty(errorText))
                {
                    MessageBox.Show(
                        this,
                        string.Concat(
                            "Kan ikke finde Claim Description (Group) - ", groupClaimDescriptionUri, " i ADFS: ", urnOfTrustingRealm, ". Detaljer: ", errorText), "Advarsel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (groupClaimDescription == null)
                {
                    MessageBox.Show(this, "Kan ikke finde Claim Description (Group) - " + groupClaimDescriptionUri + " i ADFS: " + urnOfTrustingRealm, "Advarsel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                try
                {
                    // The lookup uses txtOutgoing.Text, while urnOfTrustingRealm only appears in
                    // messages; ImportGroups passes that same text for both.
                    RelyingPartyTrust rpt = PsAdfs2.GetRelyingPartyTrustByIdentifier(txtOutgoing.Text, out errorText);
                    // A missing trust gets a dialog, and a trust returned together with error text
                    // is only logged; in both cases nothing is written.
                    if (errorText != null || rpt == null)
                    {
                        if (rpt == null)
                        {
                            MessageBox.Show(this, "Kan ikke finde føderationspartner i ADFS: " + urnOfTrustingRealm, "Advarsel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            txtStatus.AppendText("Kan ikke opdatere ADFS informationen på: " + txtOutgoing.Text + ". Detaljer: " + errorText + Environment.NewLine);
                        }
                        return;
                    }

                    try
                    {
                        // The parsed rules keep their current order; the merge below preserves
                        // that order and only replaces or appends.
                        List<ClaimRuleExt> existingClaimRules = PsAdfs2.ParseClaimRuleLanguageExt(rpt.IssuanceTransformRules, out clRulesExtractedOk);

                        // If parsing fails, the user is warned that existing rules will be
                        // overwritten; answering No leaves the trust untouched.
                        if (!clRulesExtractedOk)
                        {
                            DialogResult dialogResult = MessageBox.Show(this, "Kan ikke indlæse de eksistende Claims Rules, hvis du vælger at fortsætte vil de eksisterende Claim Rules blive overskrevet!\r\nVil du fortsætte?" + urnOfTrustingRealm, "Advarsel", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            if (dialogResult == DialogResult.No) return;
                        }
                        txtStatus.AppendText("Opdaterer ADFS (Claim Rule) informationen på " + urnOfTrustingRealm + ", vent venligst." + Environment.NewLine);
                        var newRules = new List<ClaimRuleExt>();
                        // Builds the candidate rules. The key is the claim name from the file and
                        // the value the AD group name; a group that is not found under ouPath
                        // yields no rule and no log line.
                        foreach (KeyValuePair<string, string> groupName in groupNameList)
                        {
                            var sourceClaimValue = groupName.Value;

                            AdfsGroupClaim agc = null;
                            // Finds the list item for this key in order to read its ClaimType,
                            // which decides the outgoing claim type below.
                            foreach (ListViewItem item in listView.Items)
                            {
                                agc = (AdfsGroupClaim)item.Tag;
                                if (agc != null && agc.GroupClaimName.Equals(groupName.Key))
                                    break;
                            }
                            if (agc == null) return;
                            try
                            {
                                // Searches only the direct children of ouPath
                                // (SearchScope.OneLevel) for a group with that sAMAccountName and
                                // asks for objectSid; the name passes through
                                // LDAPHelper.EscapeLdapFilterValue before it goes into the filter.
                                var groups = LDAPHelper.GetGroupsInContainer(ouPath, "(&(objectClass=group)(sAMAccountName=" + LDAPHelper.EscapeLdapFilterValue(sourceClaimValue) + "))", SearchScope.OneLevel, "objectSid");
                                if (groups.Count > 0)
                                {
                                    // When several groups match, only the first one is used.
                                    var sidBytes = (byte[])groups[0].Attributes["objectSid"];
                                    string outgoingClaimValue = sourceClaimValue;
                                    // The AD name was built as prefix plus claim name, so dropping
                                    // prefix-length characters gives back the claim name. Example:
                                    // prefix 'APP_' and claim 'Readers' give group 'APP_Readers'
                                    // and outgoing value 'Readers'.
                                    if (_prefixString.Length > 0)
                                        outgoingClaimValue = outgoingClaimValue.Substring(_prefixString.Length);

                                    // Converts the binary objectSid, read from offset 0, into the
                                    // S-1-... string form that the rule matches on.
                                    var sid = new SecurityIdentifier(sidBytes, 0);
                                    // RuleName is the AD group name, which is the key the merge
                                    // uses to find an existing rule. When the file entry has a
                                    // ClaimType, the group claim description is issued; when it
                                    // has none, the claim type from default_role_claim_type is
                                    // used.
                                    newRules.Add(new ClaimRuleExt(new StringBuilder(new EmitGroupClaimsRule
                                    {
                                        RuleName = sourceClaimValue,
                                        Sid = sid.ToString(),
                                        OutgoingClaimDescription = (!string.IsNullOrEmpty(agc.ClaimType) ? groupClaimDescription : new Adfs2.Resources.ClaimDescription
                                        {
                                            ClaimType = new Uri(ConfigurationManager.AppSettings["default_role_claim_type"])
                                        }),
                                        OutgoingClaimValue = outgoingClaimValue
                                    }.ToString())));
                                }
                            }
                            catch (Exception ex)
                            {
                                // A group that fails here is logged and skipped, and the other
                                // groups still get rules.
                                txtStatus.AppendText("Kan ikke mappe gruppen: " + sourceClaimValue + ". Detaljer: " + ex.Message + Environment.NewLine);
                            }
                        }

                        // With no candidate rules, the trust is not written at all.
                        if (newRules.Count > 0)
                        {
                            try
                            {
                                // The first pass copies every existing rule into ruleList in order
                                // and swaps in a new rule at the same index when the names match
                                // (ignoring case) and the rule text differs; idx is the position
                                // of the rule just copied. Example: existing [A, B] with new [b',
                                // C], where b' has B's name but different text, becomes [A, b']
                                // here.
                                var mergedRules = new List<object>(existingClaimRules.ToArray());
                                int idx = -1;
                                bool rulesUpdated = false;
                                var ruleList = new List<object>();
                                foreach (object rule in mergedRules)
                                {
                                    ruleList.Add(rule);
                                    idx++;
                                    foreach (ClaimRuleExt newRule in newRules)
                                    {
                                        // Entries that are not ClaimRuleExt and rules without a
                                        // name are carried over unchanged and are never replaced.
                                        if (!(rule is ClaimRuleExt)) continue;
                                        if (((ClaimRuleExt)rule).RuleName == null) continue;
                                        if (((ClaimRuleExt)rule).RuleName.Equals(newRule.RuleName, StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            var currentRuleString = ((ClaimRuleExt)rule).ToClaimRuleString();
                                            var newRuleString = newRule.ToString();
                                            // endnu engang string compare her pga Equals i ClaimRule Class virker ikke!
                                            if (!currentRuleString.Equals(newRuleString))
                                            {
                                                txtStatus.AppendText("Opdaterer Claim Rule: " + newRule.RuleName + Environment.NewLine);
                                                // Identical text leaves the old object in place, so
                                                // an unchanged rule does not count as an update.
                                                ruleList[idx] = newRule;
                                                rulesUpdated = true;
                                            }
                                        }
                                    }
                                }

                                mergedRules = ruleList;
                                // The second pass appends each new rule whose name matches no rule
                                // in the list, ignoring case; continuing the example, C is
                                // appended to give [A, b', C]. A rule replaced in the first pass
                                // already matches by name and is not added twice.
                                foreach (ClaimRuleExt newRule in newRules)
                                {
                                    if (newRule == null) continue;
                                    bool ruleExists = false;
                                    foreach (object rule in mergedRules)
                                    {
                                        if (rule == null) continue;
                                        if (rule is ClaimRuleExt)
                                        {
                                            if (newRule.RuleName == null) continue;
                                            if (newRule.RuleName.Equals(((ClaimRuleExt)rule).RuleName, StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                ruleExists = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (!ruleExists)
                                    {
                                        txtStatus.AppendText("Tilføjer Claim Rule: " + newRule.RuleName + Environment.NewLine);
                                        mergedRules.Add(newRule);
                                        rulesUpdated = true;
                                    }
                                }
                                // AD FS is written only if a rule was replaced or appended; when
                                // every new rule already exists with text that compares equal,
                                // nothing is written.
                                if (rulesUpdated)
                                {
                                    // The whole rule set goes back as one text, so rules kept from
                                    // the parse are written back in their original order.
                                    rpt.IssuanceTransformRules = GetRulesString(mergedRules);
                                    PsAdfs2.SetRelyingPartyTrust(rpt, out errorText);
                                    // Here any non-null errorText counts as failure, and the catch
                                    // below logs it.
                                    if (errorText != null) throw new Exception(errorText);
                                }
                                txtStatus.AppendText("ADFS (Claim Rule) information på " + txtOutgoing.Text + ", er blevet opdateret!" + Environment.NewLine);
                            }
                            catch (Exception ex)
                            {
                                txtStatus.AppendText("Kan ikke opdatere ADFS (Claim Rule) information på: " + txtOutgoing.Text + ". Detaljer: " + ex.Message + Environment.NewLine);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // rpt is non-null at this point because the earlier check returned
                        // otherwise, so its rule text can be shown.
                        Error("Kan ikke Parse ClaimRuleLanguage for: " + rpt.IssuanceTransformRules, ex);
                    }
                }
                catch (Exception ex)
                {
                    Error("Kan ikke hente RelyingPartyTrust: " + txtOutgoing.Text, ex);
                }
            }
            catch (Exception ex)
            {
                Error("Kan ikke hente ClaimDescription: " + groupClaimDescriptionUri, ex);
            }
        }

        /// <summary>
        /// Logs txt with the exception message, then logs each inner exception's message on its own
        /// line, following InnerException until it is null. Example: an outer 'A' wrapping 'B' logs
        /// 'txt. Detaljer: A' and then 'B'.
        /// </summary>
        private void Error(string txt, Exception ex)
        {
            txtStatus.AppendText(txt + ". Detaljer: " + ex.Message + Environment.NewLine);
            ex = ex.InnerException;
            while (ex != null)
            {
                txtStatus.AppendText(ex.Message + Environment.NewLine);
                ex = ex.InnerException;
            }
        }

        /// <summary>
        /// Role import: validates the OU, normalizes the prefix, turns every list item into a
        /// (claim name, AD group name) pair, creates the groups, and then maps them to claims on
        /// the relying party when one is named. It casts every Tag to AdfsGroupClaim, which matches
        /// what BtnBrowseClick stores in role mode.
        /// </summary>
        private void ImportGroups()
        {
            // Each run starts with a fresh log.
            txtStatus.Text = string.Empty;
            string ouPath = txtOU.Text;

            if (string.IsNullOrEmpty(ouPath))
            {
                MessageBox.Show(
                    this, "Indtast distinguished name på den container som rollerne skal oprettes i", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Stored in the field rather than a local because CreateOutgoingClaimMappings reads it
            // later to strip the prefix again.
            _prefixString = txtPrefix.Text.Trim();

            if (string.IsNullOrEmpty(_prefixString))
            {
                // The default button is No, so pressing Enter cancels an import without a prefix.
                DialogResult dr = MessageBox.Show(
                    this, "Du har ikke indtastet et præfiks, er du sikker på du vil fortsætte?", "Spørgsmål", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2);
                if (dr != DialogResult.Yes)
                {
                    return;
                }
            }

            // Normalizes the prefix to end in an underscore: ' APP ' becomes 'APP_', and 'APP_'
            // stays as it is. An empty prefix leaves names unchanged.
            if (!string.IsNullOrEmpty(_prefixString))
            {
                if (!_prefixString.EndsWith("_", StringComparison.InvariantCultureIgnoreCase))
                {
                    _prefixString += "_";
                }
            }

            var groupNameList = new List<KeyValuePair<string, string>>();
            foreach (ListViewItem item in listView.Items)
            {
                var agc = (AdfsGroupClaim)item.Tag;
                string claimValue = agc.GroupClaimName;
                if (!string.IsNullOrEmpty(_prefixString))
                {
                    claimValue = _prefixString + claimValue;
                }
                groupNameList.Add(
                    new KeyValuePair<string, string>( // her er key = ADFS ClaimValue og value = AD group.name
                        agc.GroupClaimName,
                        claimValue));
            }

            // Groups are created before the mapping step because that step reads each group's
            // objectSid from AD.
            CreateGroupsInActiveDirectory(groupNameList, ouPath);

            string urnOfTrustingRealm = txtOutgoing.Text;
            // Without a partner identifier, only the groups are created.
            if (!string.IsNullOrEmpty(urnOfTrustingRealm))
            {
                CreateOutgoingClaimMappings(groupNameList, ouPath, urnOfTrustingRealm);
            }
        }

        /// <summary>
        /// Attribute import: ensures each mapped claim type exists as an AD FS claim description,
        /// creating missing ones, collects attribute-name-to-description pairs, and merges a single
        /// LDAP attribute rule into the relying party's issuance rules. A failure to get or add a
        /// claim description throws ApplicationException out of this method and ends the run;
        /// descriptions already added are not removed here.
        /// </summary>
        private void ImportProperties()
        {
            bool clRulesExtractedOk = false;
            txtStatus.Text = string.Empty;

            string urnOfTrustingRealm = txtOutgoing.Text;

            if (!string.IsNullOrEmpty(urnOfTrustingRealm))
            {
                txtStatus.AppendText("Opretter forbindelse til ADFS føderationspartner: " + urnOfTrustingRealm + ", vent venligst." + Environment.NewLine);
                string errorText;
                RelyingPartyTrust rpt = PsAdfs2.GetRelyingPartyTrustByIdentifier(txtOutgoing.Text, out errorText);
                // Same trust checks as in CreateOutgoingClaimMappings; on failure nothing else in
                // this method runs.
                if (errorText != null || rpt == null)
                {
                    if (rpt == null)
                    {
                        MessageBox.Show(this, "Kan ikke finde føderationspartner i ADFS: "+ urnOfTrustingRealm, "Advarsel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        txtStatus.AppendText("Kan ikke opdatere ADFS informationen på: " + txtOutgoing.Text + ". Detaljer: " + errorText + Environment.NewLine);
                    }
                }
                else
                {
                    List<ClaimRuleExt> existingClaimRules = PsAdfs2.ParseClaimRuleLanguageExt(rpt.IssuanceTransformRules, out clRulesExtractedOk);
                    if (!clRulesExtractedOk)
                    {
                        DialogResult dialogResult = MessageBox.Show(this, "Kan ikke indlæse de eksistende Claims Rules, hvis du vælger at fortsætte vil de eksisterende Claim Rules blive overskrevet!\r\nVil du fortsætte?" + urnOfTrustingRealm, "Advarsel", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (dialogResult == DialogResult.No) return;
                    }

                    // holder styr på property mapping
                    var mappedAttributes = new Dictionary<string, Adfs2.Resources.ClaimDescription>();
                    // In this mode the Tags are ADPropertyMapping objects.
                    foreach (ListViewItem item in listView.Items)
                    {
                        var customClaim = (ADPropertyMapping)item.Tag;

                        // Rows that lack a claim type or an attribute name are skipped without a
                        // log line.
                        if (string.IsNullOrEmpty(customClaim.ClaimType) ||
                            string.IsNullOrEmpty(customClaim.ADPropertyName))
                        {
                            continue;
                        }

                        // new Uri throws UriFormatException for a claim type that is not an
                        // absolute URI, and that ends the import.
                        var uri = new Uri(customClaim.ClaimType);
                        txtStatus.AppendText("Henter: " + uri.AbsoluteUri + Environment.NewLine);
                        // claim
                        Adfs2.Resources.ClaimDescription claimDescription = PsAdfs2.GetClaimDescription(uri, out errorText);
                        if (!string.IsNullOrEmpty(errorText))
                        {
                            throw new ApplicationException("Custom claim must exist: " + customClaim.ClaimType, new Exception(errorText));
                        }

                        // A claim type unknown to AD FS is created as offered, accepted and
                        // required, with the attribute name as its display name.
                        if (claimDescription == null)
                        {
                            claimDescription = new Adfs2.Resources.ClaimDescription
                            {
                                ClaimType = uri,
                                IsAccepted = true,
                                IsOffered = true,
                                IsRequired = true,
                                Name = customClaim.ADPropertyName,
                                Notes = "Claim til Fabrikam (AD-attribut, der benyttes til federation.contoso.example)"
                            };
                            txtStatus.AppendText("Tilføjer Claim Description: " + claimDescription.ClaimType.AbsoluteUri + Environment.NewLine);
                            PsAdfs2.AddClaimDescription(claimDescription, out errorText);
                            if (!string.IsNullOrEmpty(errorText))
                            {
                                throw new ApplicationException("Failed to add Claim Description: " + customClaim.ClaimType, new Exception(errorText));
                            }
                        }

                        // Keyed by attribute name: when two rows use the same attribute, only the
                        // first row's claim type is mapped, and the later row is skipped silently.
                        if (!mappedAttributes.ContainsKey(customClaim.ADPropertyName))
                        {
                            mappedAttributes.Add(customClaim.ADPropertyName, claimDescription);
                            txtStatus.AppendText("ClaimType: " + claimDescription.ClaimType.AbsoluteUri + " er nu mappet til AD attribut: " + customClaim.ADPropertyName + Environment.NewLine);
                        }
                    }
                    // Without any mapping, no rule is built and the trust is left alone.
                    if (mappedAttributes.Count > 0)
                    {
                        // claim rule
                        var ldapRule = new LdapClaimsRule
                        {
                            RuleName = ConfigurationManager.AppSettings["AD_attribute_mapping"],
                            LdapAttributeMapping = mappedAttributes
                        };
                        // The rule name comes from the AD_attribute_mapping setting; that name is
                        // how the rule from an earlier run is found and replaced instead of
                        // duplicated.
                        var clRule = new ClaimRuleExt(
                            new StringBuilder(ldapRule.ToString()));
                        // Same two-pass merge as for group rules, but with a single candidate: a
                        // rule with the same name and different text is replaced in place;
                        // otherwise the rule is appended when no name matches. Both sides are
                        // compared via ToClaimRuleString.
                        var mergedRules = new List<object>(existingClaimRules.ToArray());

                        int idx = -1;
                        var ruleList = new List<object>();
                        bool rulesUpdated = false;
                        foreach (object rule in mergedRules)
                        {
                            ruleList.Add(rule);
                            idx++;
                            if (!(rule is ClaimRuleExt)) continue;
                            if (clRule.RuleName.Equals(((ClaimRuleExt)rule).RuleName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                string currentRuleString = ((ClaimRuleExt)rule).ToClaimRuleString();
                                string newRuleString = clRule.ToClaimRuleString();
                                // endnu engang string compare her pga Equals i ClaimRule Class virker ikke!
                                if (!currentRuleString.Equals(newRuleString))
                                {
                                    txtStatus.AppendText("Opdaterer Claim Rule: " + ldapRule.RuleName + Environment.NewLine);
                                    ruleList[idx] = clRule;
                                    rulesUpdated = true;
                                }
                            }
                        }

                        mergedRules = ruleList;
                        bool ruleExists = false;
                        foreach (object rule in mergedRules)
                        {
                            if (rule == null) continue;
                            if (rule is ClaimRuleExt)
                            {
                                if (clRule.RuleName.Equals(((ClaimRuleExt)rule).RuleName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    ruleExists = true;
                                    break;                                    
                                }                                
                            }
                        }

                        if (!ruleExists)
                        {
                            txtStatus.AppendText("Tilføjer Claim Rule: " + clRule.RuleName + Environment.NewLine);
                            mergedRules.Add(clRule);
                            rulesUpdated = true;
                        }

                        // Only a replacement or an append writes to AD FS, and here a save error
                        // throws instead of being logged.
                        if (rulesUpdated)
                        {
                            rpt.IssuanceTransformRules = GetRulesString(mergedRules);
                            PsAdfs2.SetRelyingPartyTrust(rpt, out errorText);
                            if (!string.IsNullOrEmpty(errorText))
                            {
                                throw new ApplicationException("Error when saving (Claim Rule) to : " + txtOutgoing.Text + ". Detaljer:" + errorText, new Exception(errorText));
                            }
                        }
                        txtStatus.AppendText("ADFS (Claim Rule) information på føderationspartner: " + txtOutgoing.Text + ", er blevet opdateret!" + Environment.NewLine);
                    }
                }
            }
        }

        /// <summary>
        /// Claim description import: for each entry that has both a type and a name, creates the
        /// claim description in AD FS when it does not yet exist, and leaves existing ones
        /// unchanged. The partner field is only checked for being non-empty; no relying party is
        /// read or written in this mode, and the log is not cleared first.
        /// </summary>
        private void ImportClaimDescriptions()
        {
            string urnOfTrustingRealm = txtOutgoing.Text;
            if (!string.IsNullOrEmpty(urnOfTrustingRealm))
            {
                txtStatus.AppendText("Opretter forbindelse til ADFS konfigurationen vent venligst." + Environment.NewLine);
                // holder styr property mapping
                var mappedAttributes = new Dictionary<string, Adfs2.Resources.ClaimDescription>();
                foreach (ListViewItem item in listView.Items)
                {
                    // In this mode the Tags are the nested ClaimDescription type.
                    var currentClaim = (ClaimDescription)item.Tag;

                    if (string.IsNullOrEmpty(currentClaim.ClaimType) || string.IsNullOrEmpty(currentClaim.Name))
                    {
                        continue;
                    }

                    string errorText;
                    var uri = new Uri(currentClaim.ClaimType);
                    txtStatus.AppendText("Henter: " + uri.AbsoluteUri + Environment.NewLine);
                    // claim
                    var claimDescriptionInfo = PsAdfs2.GetClaimDescription(uri, out errorText);
                    // Error text, or an invalid URI above, throws out of the method, so later
                    // entries are not processed.
                    if (!string.IsNullOrEmpty(errorText))
                    {
                        throw new ApplicationException("Custom claim must exist: " + currentClaim.ClaimType, new Exception(errorText));
                    }
                    if (claimDescriptionInfo == null)
                    {
                        // IsRequired is set to true here, while IsAccepted and IsOffered are
                        // parsed from the file's strings.
                        claimDescriptionInfo = new Adfs2.Resources.ClaimDescription
                        {
                            ClaimType = uri,
                            IsAccepted = bool.Parse(currentClaim.IsAccepted),
                            IsOffered = bool.Parse(currentClaim.IsOffered),
                            IsRequired = true,
                            Name = currentClaim.Name,
                            Notes = currentClaim.Notes
                        };
                        txtStatus.AppendText("Tilføjer Claim Description: " + claimDescriptionInfo.ClaimType.AbsoluteUri + Environment.NewLine);
                        PsAdfs2.AddClaimDescription(claimDescriptionInfo, out errorText);
                        if (!string.IsNullOrEmpty(errorText))
                        {
                            throw new ApplicationException("Failed to add Claim Description: " + currentClaim.ClaimType, new Exception(errorText));
                        }
                    }
                    // Keyed by claim type, so a repeated type in the file is fetched again but
                    // logged only once.
                    if (!mappedAttributes.ContainsKey(currentClaim.ClaimType))
                    {
                        mappedAttributes.Add(currentClaim.ClaimType, claimDescriptionInfo);
                        txtStatus.AppendText("ClaimType: " + claimDescriptionInfo.ClaimType.AbsoluteUri + " er gemt i AD FS 3.0 Konfigurationen." +  Environment.NewLine);
                    }
                }
                // The summary line appears only if at least one entry got this far.
                if (mappedAttributes.Count > 0)
                {
                    txtStatus.AppendText("ADFS (ClaimDescription) information er blevet importeret og gemt i ADFS konfigurationen" + Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// Shared CheckedChanged handler for all three mode radios. A change raises the event on
        /// both the old and the new button; EnsureEnablingOfControls reads the current Checked
        /// states, so running it from either button is enough, and the Name check skips a repeat
        /// from the same sender as last time. The first event runs because _currentSender starts
        /// out null.
        /// </summary>
        private void RadioCustomClaims_CheckedChanged(object sender, EventArgs e)
        {
            if (!(_currentSender != null && ((RadioButton)sender).Name.Equals(((RadioButton)_currentSender).Name)))
            {
                EnsureEnablingOfControls();
                _currentSender = sender;
            }
        }

        /// <summary>
        /// Resets the form for the checked mode. The list view is cleared first so that entries
        /// loaded for one mode, whose Tag objects have that mode's type, cannot be imported under
        /// another. Only role mode enables the OU, prefix and AD test controls, and claim
        /// description mode locks the partner field.
        /// </summary>
        private void EnsureEnablingOfControls()
        {
            listView.Items.Clear();
            if (RadioButtonClaimDescriptions.Checked)
            {
                // Restores the last saved partner identifier; if the text differs,
                // TxtOutgoingTextChanged then stores that same value again.
                if (!string.IsNullOrEmpty(_oldFederationUrl))
                    txtOutgoing.Text = _oldFederationUrl;
                txtOU.Enabled = false;
                txtPrefix.Enabled = false;
                btnTestAD.Enabled = false;
                txtOutgoing.Enabled = false;
            }
            else if (RadioGroupClaims.Checked)
            {
                // The configured default replaces whatever was typed; because this is not custom
                // claims mode, a change here is also copied into _oldFederationUrl.
                txtOutgoing.Text = ConfigurationManager.AppSettings["default_federation_partner"];
                txtOU.Enabled = true;
                txtPrefix.Enabled = true;
                btnTestAD.Enabled = true;
                txtOutgoing.Enabled = true;
            }
            else if (RadioCustomClaims.Checked)
            {
                // In custom claims mode TxtOutgoingTextChanged does not save, so this default does
                // not overwrite _oldFederationUrl.
                txtOutgoing.Text = ConfigurationManager.AppSettings["default_federation_partner"];
                txtOU.Enabled = false;
                txtPrefix.Enabled = false;
                btnTestAD.Enabled = false;
                txtOutgoing.Enabled = true;
            }
        }

        /// <summary>
        /// Loads the chosen XML file into the list view, using the element type of the checked
        /// mode. The file must be a serialized list of that type; a mismatched file makes
        /// Deserialize throw, and the catch disables the details box and tells the user which mode
        /// fits which file.
        /// </summary>
        private void BtnBrowseClick(object sender, EventArgs e)
        {
            // The dialog opens in the executable's folder.
            if (Application.ExecutablePath != null)
                openFileDialog.InitialDirectory = new FileInfo(Application.ExecutablePath).Directory.FullName;
            // Cleared so that the dialog does not prefill the designer's default file name.
            openFileDialog.FileName = string.Empty;
            DialogResult dialogResult = openFileDialog.ShowDialog(this);
            if (dialogResult == DialogResult.OK)
            {
                string fileName = openFileDialog.FileName;
                try
                {
                    if (!File.Exists(fileName))
                    {
                        throw new ApplicationException("File does not exist: " + fileName);
                    }
                    if (RadioGroupClaims.Checked)
                    {
                        var serializer = new XmlSerializer(typeof(List<AdfsGroupClaim>));
                        List<AdfsGroupClaim> listItems;
                        using (Stream fs = File.OpenRead(fileName))
                            listItems = (List<AdfsGroupClaim>)serializer.Deserialize(fs);
                        // Sorted so the list shows items in name order. The claim and attribute
                        // comparers throw on null elements and use culture-sensitive string.Compare.
                        listItems.Sort(new AdfsGroupClaimComparer());
                        groupBoxDetails.Enabled = true;
                        listView.Items.Clear();
                        // The count label shows every deserialized entry, including ones the
                        // import later skips.
                        lblGroupCount.Text = listItems.Count.ToString();
                        foreach (AdfsGroupClaim listItem in listItems)
                        {
                            // Item text is GroupClaimName in role mode and ClaimType in the other
                            // two modes; Tag keeps the whole object for the import step.
                            ListViewItem item = new ListViewItem(listItem.GroupClaimName);
                            item.Tag = listItem;
                            listView.Items.Add(item);
                        }
                    }
                    else if (RadioCustomClaims.Checked)
                    {
                        var serializer = new XmlSerializer(typeof(List<ADPropertyMapping>));
                        List<ADPropertyMapping> listItems;
                        using (Stream fs = File.OpenRead(fileName))
                            listItems = (List<ADPropertyMapping>)serializer.Deserialize(fs);
                        listItems.Sort(new ADPropertyMappingComparer());
                        groupBoxDetails.Enabled = true;
                        listView.Items.Clear();
                        lblGroupCount.Text = listItems.Count.ToString();
                        foreach (ADPropertyMapping listItem in listItems)
                        {
                            ListViewItem item = new ListViewItem(listItem.ClaimType);
                            item.Tag = listItem;
                            listView.Items.Add(item);
                        }
                    }
                    else if (RadioButtonClaimDescriptions.Checked)
                    {
                        var serializer = new XmlSerializer(typeof (List<ClaimDescription>));
                        List<ClaimDescription> listItems;
                        using (Stream fs = File.OpenRead(fileName))
                            listItems = (List<ClaimDescription>) serializer.Deserialize(fs);
                        listItems.Sort(new ClaimDescriptionComparer());
                        groupBoxDetails.Enabled = true;
                        listView.Items.Clear();
                        lblGroupCount.Text = listItems.Count.ToString();
                        foreach (ClaimDescription listItem in listItems)
                        {
                            ListViewItem item = new ListViewItem(listItem.ClaimType);
                            item.Tag = listItem;
                            listView.Items.Add(item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    groupBoxDetails.Enabled = false;
                    MessageBox.Show(
                        this,
                        "Filen kan ikke importeres. Verificér at du har valgt \"Import af claims\" hvis du vil importere claim description, \"Import af roller\" hvis du vil importere roller og \"Import af attributter\" når du vil importere attributter. Detaljer: " + ex.Message, "Fejl opstået", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Runs only the AD FS probe and shows the outcome; nothing is changed.
        /// </summary>
        private void BtnTestClick(object sender, EventArgs e)
        {
            Exception ex;
            if (TestAdfsConfigurationPath(out ex))
            {
                MessageBox.Show(this, "Test udført med succes", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(this, "Test kunne ikke udføres: " + ex.Message, "Advarsel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Runs the OU existence check; an empty OU field also ends in the failure dialog.
        /// </summary>
        private void BtnTestAdClick(object sender, EventArgs e)
        {
            Exception ex;
            if (TestActiveDirectoryConnection(out ex))
            {
                MessageBox.Show(this, "Test udført med succes", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                if (ex != null)
                {
                    MessageBox.Show(this, "Test kunne ikke udføres - verificer at der er indtastet distinguished name på en OU (Organizational Unit) i tekstfeltet: " + ex.Message, "Advarsel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(this, "Test kunne ikke udføres - verificer at der er indtastet distinguished name på en OU (Organizational Unit) i tekstfeltet", "Advarsel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Checks preconditions in order: a loaded list, a partner identifier, a readable AD FS
        /// configuration, and, in role mode, an existing OU. It then runs the import for the
        /// checked mode. Any failed check shows a message and stops before anything is written.
        /// </summary>
        private void BtnImportClick(object sender, EventArgs e)
        {
            Exception ex;

            // An empty list means no file has been loaded since the last mode change.
            if (listView.Items.Count < 1)
            {
                MessageBox.Show(this, "Vælg en fil først", "Advarsel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (string.IsNullOrEmpty(txtOutgoing.Text))
            {
                MessageBox.Show(this, "Indtast en URN på føderationspartneren der skal oprettes udgående claims til", "Advarsel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!TestAdfsConfigurationPath(out ex))
            {
                MessageBox.Show(this, "ADFS konfigurationen kan ikke læses: " + ex.Message, "Advarsel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (RadioGroupClaims.Checked)
            {
                // Only role mode touches Active Directory, so only that mode needs the OU check.
                if (!TestActiveDirectoryConnection(out ex))
                {
                    if (ex != null)
                    {
                        MessageBox.Show(this, "Active Directory kan ikke tilgås: " + ex.Message, "Advarsel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return;
                }
                ImportGroups();
            }
            else
            {
                if (RadioCustomClaims.Checked)
                {
                    ImportProperties();
                }
                else if (RadioButtonClaimDescriptions.Checked)
                {
                    ImportClaimDescriptions();
                }
            }
        }

        private void BtnCloseClick(object sender, EventArgs e)
        {
            // Closing asks for confirmation, and answering No keeps the form open.
            DialogResult result = MessageBox.Show(this, "Er du sikker på du vil afslutte?", "Spørgsmål", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                Close();
            }
        }

        private void MainFormFase2_Load(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Saves the partner identifier for claim description mode, except in custom claims mode,
        /// whose edits and default value are not kept.
        /// </summary>
        private void TxtOutgoingTextChanged(object sender, EventArgs e)
        {
            if (!RadioCustomClaims.Checked)
            {
                _oldFederationUrl = txtOutgoing.Text;
            }
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer component container; Dispose disposes it when it is not null.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed disposal touches components, while base.Dispose runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnClose = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.groupBoxDetails = new System.Windows.Forms.GroupBox();
            this.lblGroupCount = new System.Windows.Forms.Label();
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBoxAdfs = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtOutgoing = new System.Windows.Forms.TextBox();
            this.txtPrefix = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtOU = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.btnTestAD = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnTest = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.RadioCustomClaims = new System.Windows.Forms.RadioButton();
            this.RadioGroupClaims = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.RadioButtonClaimDescriptions = new System.Windows.Forms.RadioButton();
            this.groupBoxDetails.SuspendLayout();
            this.groupBoxAdfs.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(505, 538);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Luk";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.BtnCloseClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(343, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Vælg konfigurationsfil. Filen skal være en XML fil med filendelsen (*.xml)";
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Location = new System.Drawing.Point(6, 55);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(475, 20);
            this.textBox1.TabIndex = 2;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Location = new System.Drawing.Point(487, 53);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 3;
            this.btnBrowse.Text = "Vælg...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.BtnBrowseClick);
            // 
            // groupBoxDetails
            // 
            this.groupBoxDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxDetails.Controls.Add(this.lblGroupCount);
            this.groupBoxDetails.Controls.Add(this.listView);
            this.groupBoxDetails.Controls.Add(this.label2);
            this.groupBoxDetails.Enabled = false;
            this.groupBoxDetails.Location = new System.Drawing.Point(12, 107);
            this.groupBoxDetails.Name = "groupBoxDetails";
            this.groupBoxDetails.Size = new System.Drawing.Size(568, 93);
            this.groupBoxDetails.TabIndex = 4;
            this.groupBoxDetails.TabStop = false;
            this.groupBoxDetails.Text = "Detaljer om den valgte fil";
            // 
            // lblGroupCount
            // 
            this.lblGroupCount.AutoSize = true;
            this.lblGroupCount.Location = new System.Drawing.Point(82, 16);
            this.lblGroupCount.Name = "lblGroupCount";
            this.lblGroupCount.Size = new System.Drawing.Size(0, 13);
            this.lblGroupCount.TabIndex = 2;
            // 
            // listView
            // 
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName});
            this.listView.Location = new System.Drawing.Point(9, 32);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(553, 55);
            this.listView.TabIndex = 1;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Navn";
            this.columnHeaderName.Width = 400;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Antal elementer";
            // 
            // groupBoxAdfs
            // 
            this.groupBoxAdfs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxAdfs.Controls.Add(this.label5);
            this.groupBoxAdfs.Controls.Add(this.txtOutgoing);
            this.groupBoxAdfs.Controls.Add(this.txtPrefix);
            this.groupBoxAdfs.Controls.Add(this.label4);
            this.groupBoxAdfs.Controls.Add(this.txtOU);
            this.groupBoxAdfs.Controls.Add(this.label3);
            this.groupBoxAdfs.Controls.Add(this.txtStatus);
            this.groupBoxAdfs.Controls.Add(this.btnTestAD);
            this.groupBoxAdfs.Controls.Add(this.btnImport);
            this.groupBoxAdfs.Controls.Add(this.btnTest);
            this.groupBoxAdfs.Location = new System.Drawing.Point(12, 206);
            this.groupBoxAdfs.Name = "groupBoxAdfs";
            this.groupBoxAdfs.Size = new System.Drawing.Size(568, 326);
            this.groupBoxAdfs.TabIndex = 5;
            this.groupBoxAdfs.TabStop = false;
            this.groupBoxAdfs.Text = "Handlinger";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 158);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(372, 13);
            this.label5.TabIndex = 16;
            this.label5.Text = "Føderationspartner (Identifikations værdi, som er unikt for føderationpartneren)";
            // 
            // txtOutgoing
            // 
            this.txtOutgoing.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOutgoing.Location = new System.Drawing.Point(6, 174);
            this.txtOutgoing.Name = "txtOutgoing";
            this.txtOutgoing.Size = new System.Drawing.Size(556, 20);
            this.txtOutgoing.TabIndex = 15;
            this.txtOutgoing.Text = "urn:federation:contoso";
            this.txtOutgoing.TextChanged += new System.EventHandler(this.TxtOutgoingTextChanged);
            // 
            // txtPrefix
            // 
            this.txtPrefix.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPrefix.Location = new System.Drawing.Point(6, 135);
            this.txtPrefix.Name = "txtPrefix";
            this.txtPrefix.Size = new System.Drawing.Size(556, 20);
            this.txtPrefix.TabIndex = 13;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 119);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(355, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "Prefix til gruppenavne (Gruperne oprettes med navn: \'prefix\'_\'gruppenavn\')";
            // 
            // txtOU
            // 
            this.txtOU.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOU.Location = new System.Drawing.Point(6, 96);
            this.txtOU.Name = "txtOU";
            this.txtOU.Size = new System.Drawing.Size(556, 20);
            this.txtOU.TabIndex = 11;
            this.txtOU.Text = "cn=users,dc=contosoint,dc=example";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 80);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(300, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "OU til nye grupper (feks. cn=users,dc=virtualnetwork,dc=local)";
            // 
            // txtStatus
            // 
            this.txtStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtStatus.Location = new System.Drawing.Point(6, 229);
            this.txtStatus.Multiline = true;
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtStatus.Size = new System.Drawing.Size(556, 91);
            this.txtStatus.TabIndex = 9;
            // 
            // btnTestAD
            // 
            this.btnTestAD.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTestAD.Location = new System.Drawing.Point(6, 48);
            this.btnTestAD.Name = "btnTestAD";
            this.btnTestAD.Size = new System.Drawing.Size(556, 23);
            this.btnTestAD.TabIndex = 8;
            this.btnTestAD.Text = "Test forbindelse til Active Directory";
            this.btnTestAD.UseVisualStyleBackColor = true;
            this.btnTestAD.Click += new System.EventHandler(this.BtnTestAdClick);
            // 
            // btnImport
            // 
            this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImport.Location = new System.Drawing.Point(3, 200);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(556, 23);
            this.btnImport.TabIndex = 7;
            this.btnImport.Text = "Importér";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.BtnImportClick);
            // 
            // btnTest
            // 
            this.btnTest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTest.Location = new System.Drawing.Point(6, 19);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(556, 23);
            this.btnTest.TabIndex = 6;
            this.btnTest.Text = "Test forbindelse til ADFS konfiguration";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.BtnTestClick);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog1";
            this.openFileDialog.Filter = "XML filer|*.xml|Alle filer|*.*";
            // 
            // RadioCustomClaims
            // 
            this.RadioCustomClaims.AutoSize = true;
            this.RadioCustomClaims.Location = new System.Drawing.Point(113, 19);
            this.RadioCustomClaims.Name = "RadioCustomClaims";
            this.RadioCustomClaims.Size = new System.Drawing.Size(113, 17);
            this.RadioCustomClaims.TabIndex = 7;
            this.RadioCustomClaims.Text = "Import af attributter";
            this.RadioCustomClaims.UseVisualStyleBackColor = true;
            this.RadioCustomClaims.CheckedChanged += new System.EventHandler(this.RadioCustomClaims_CheckedChanged);
            // 
            // RadioGroupClaims
            // 
            this.RadioGroupClaims.AutoSize = true;
            this.RadioGroupClaims.Location = new System.Drawing.Point(232, 19);
            this.RadioGroupClaims.Name = "RadioGroupClaims";
            this.RadioGroupClaims.Size = new System.Drawing.Size(91, 17);
            this.RadioGroupClaims.TabIndex = 6;
            this.RadioGroupClaims.Text = "Import af roller";
            this.RadioGroupClaims.UseVisualStyleBackColor = true;
            this.RadioGroupClaims.CheckedChanged += new System.EventHandler(this.RadioCustomClaims_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.RadioButtonClaimDescriptions);
            this.groupBox1.Controls.Add(this.textBox1);
            this.groupBox1.Controls.Add(this.RadioCustomClaims);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.RadioGroupClaims);
            this.groupBox1.Controls.Add(this.btnBrowse);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(568, 89);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Vælg fil";
            // 
            // RadioButtonClaimDescriptions
            // 
            this.RadioButtonClaimDescriptions.AutoSize = true;
            this.RadioButtonClaimDescriptions.Checked = true;
            this.RadioButtonClaimDescriptions.Location = new System.Drawing.Point(9, 19);
            this.RadioButtonClaimDescriptions.Name = "RadioButtonClaimDescriptions";
            this.RadioButtonClaimDescriptions.Size = new System.Drawing.Size(98, 17);
            this.RadioButtonClaimDescriptions.TabIndex = 8;
            this.RadioButtonClaimDescriptions.TabStop = true;
            this.RadioButtonClaimDescriptions.Text = "Import af claims";
            this.RadioButtonClaimDescriptions.UseVisualStyleBackColor = true;
            this.RadioButtonClaimDescriptions.CheckedChanged += new System.EventHandler(this.RadioCustomClaims_CheckedChanged);
            // 
            // MainFormFase2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(592, 573);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBoxAdfs);
            this.Controls.Add(this.groupBoxDetails);
            this.Controls.Add(this.btnClose);
            this.MinimumSize = new System.Drawing.Size(600, 600);
            this.Name = "MainFormFase2";
            this.Text = "Importapplikation: Import af AD FS 3.0 SP til AD FS 3.0 IdP";
            this.Load += new System.EventHandler(this.MainFormFase2_Load);
            this.groupBoxDetails.ResumeLayout(false);
            this.groupBoxDetails.PerformLayout();
            this.groupBoxAdfs.ResumeLayout(false);
            this.groupBoxAdfs.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
