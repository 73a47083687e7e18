/*
 * Windows Forms screen that loads an XML list of either group claims or property-to-AD-attribute
 * mappings and applies it to ADFS and Active Directory. Browsing deserializes the file into the
 * list view, keeping each object in its item's Tag, and the radio buttons choose which type is
 * expected. Import first checks the partner URN and the ADFS configuration. For groups it then
 * creates one AD group per claim and adds one rule per group that emits the group claim from the
 * group's SID. For properties it ensures a claim description per property and builds one LDAP
 * attribute rule. Both paths merge by rule name into the partner's existing issuance transform
 * rules and write back only when something changed.
 */
namespace SYSATRO.AdfsGroupClaimImport
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Security.Principal;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;

    using SYSATRO.Adfs2;
    using SYSATRO.Adfs2.Resources;
    using SYSATRO.Adfs2.Resources.Rules;
    using SYSATRO.ADToolBox;

    public partial class MainFormFase1 : Form
    {

        /// <summary>
        /// Orders mappings by PropertyName using string.Compare, which is culture-sensitive and
        /// case-sensitive, so the list view shows rows sorted by property name.
        /// </summary>
        public class ADPropertyMappingComparer : IComparer<ADPropertyMapping>
        {
            public int Compare(ADPropertyMapping x, ADPropertyMapping y)
            {
                // A null entry throws instead of sorting first; List.Sort surfaces this as an
                // exception, which the browse handler catches and reports as an unreadable file.
                if (x == null)
                {
                    throw new ArgumentNullException("x");
                }
                if (y == null)
                {
                    throw new ArgumentNullException("y");
                }

                return string.Compare(x.PropertyName,y.PropertyName);
            }
        }

        /// <summary>
        /// One row of the attribute import file: PropertyName becomes the last segment of the claim
        /// type URI, and ADPropertyName is the AD attribute that fills it. XmlSerializer needs the
        /// public setters and the implicit parameterless constructor.
        /// </summary>
        public class ADPropertyMapping
        {
            private string _propertyName;
            private string _adPropertyName;

            public string PropertyName { get { return _propertyName;} set { _propertyName = value; } }
            public string ADPropertyName { get { return _adPropertyName; } set { _adPropertyName = value; } }
        }

        /// <summary>
        /// Set by ImportGroups, normalized to end in an underscore, and read by
        /// CreateOutgoingClaimMappings to strip the prefix off AD group names again; empty means no
        /// prefix.
        /// </summary>
        private string _prefixString = string.Empty;
        private Label label5;

        public MainFormFase1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Joins the text of every ClaimRuleExt in order; any other object in the list is silently
        /// left out of the result.
        /// </summary>
        private static string GetRulesString(IEnumerable<object> rules)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var rule in rules)
            {
                if (rule is ClaimRuleExt)
                {
                    sb.Append(((ClaimRuleExt)rule).ToClaimRuleString());
                }
            }
            // TrimEnd removes every trailing CR and LF, and exactly one NewLine is then added. So
            // two rules each ending in a line break give text ending in one line break, and an
            // empty list gives just NewLine.
            return sb.ToString().TrimEnd(Environment.NewLine.ToCharArray()) + Environment.NewLine;
        }

        /// <summary>
        /// Escapes the five characters that have special meaning in an LDAP filter value as a
        /// backslash plus two hex digits, so a name cannot change the filter's structure. For
        /// example "a*b" becomes "a\2ab". Null or empty input is returned unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            var sb = new StringBuilder();
            foreach (var c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\5c"); break;
                    case '*': sb.Append("\\2a"); break;
                    case '(': sb.Append("\\28"); break;
                    case ')': sb.Append("\\29"); break;
                    case '\0': sb.Append("\\00"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        private static bool TestAdfsConfigurationPath(out Exception ex)
        {
            // Preset so that every false return hands the caller a non-null exception whose
            // Message can be shown.
            ex = new ApplicationException("Unknown error");
            try
            {

                string message;
                // The check passes only if the Group claim type can be looked up with no message
                // and a description is returned; any exception, including the two thrown here,
                // becomes a false return.
                var cd = PsAdfs2.GetClaimDescription(new Uri("http://schemas.xmlsoap.org/claims/Group"), out message);
                if (!string.IsNullOrEmpty(message))
                {
                    throw new Exception(message);
                }
                if (cd == null)
                {
                    throw new Exception("Claim Description (Group) - http://schemas.xmlsoap.org/claims/Group - is missing");
                }

                return true;
            }
            catch (Exception exp)
            {
                ex = exp;
                return false;
            }
        }

        private bool TestActiveDirectoryConnection(out Exception ex)
        {
            ex = new ApplicationException("Unknown error");
            // An empty OU field fails without contacting AD, leaving the preset "Unknown error"
            // exception in ex.
            if (string.IsNullOrEmpty(txtOU.Text))
            {
                return false;
            }

            try
            {
                var ldapPath = txtOU.Text;
                // The OU text is used as the LDAP path itself; exceptions from the lookup are
                // turned into a false return.
                return LDAPHelper.ObjectExists(ldapPath);
            }
            catch (Exception exp)
            {
                ex = exp;
                return false;
            }
        }

        /// <summary>
        /// Creates one group per entry under ouPath, using the prefixed name in Value. Each
        /// creation has its own try, so one failure, such as a group that already exists, is logged
        /// and the loop continues.
        /// </summary>
        private void CreateGroupsInActiveDirectory(IEnumerable<KeyValuePair<string, string>> groupNameList, string ouPath)
        {
            foreach (var kv in groupNameList)
            {
                try
                {
                    LDAPHelper.CreateGroup(ouPath, kv.Value);
                    txtStatus.AppendText("Gruppe oprettet i AD: " + kv.Value + Environment.NewLine);
                }
                catch (Exception exp)
                {
                    txtStatus.AppendText("Gruppe kan ikke oprettes: " + kv.Value + " error: " + exp.Message + Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// Builds a rule per AD group that maps the group SID to a Group claim, then merges these
        /// into the partner's issuance rules. It must run after CreateGroupsInActiveDirectory so
        /// that the SID lookups can find the groups. It reads _prefixString to work out claim
        /// values.
        /// </summary>
        private void CreateOutgoingClaimMappings(IEnumerable<KeyValuePair<string, string>> groupNameList, string ouPath, string urnOfTrustingRealm)
        {
            bool isClaimrulesInvalid = false;
            txtStatus.AppendText("Opretter forbindelse til ADFS føderationspartner: " + urnOfTrustingRealm + ", vent venligst." + Environment.NewLine);
            string message;
            // The trust is looked up by the URN text box. A message or a missing trust stops the
            // method before anything is changed.
            var rpt = PsAdfs2.GetRelyingPartyTrustByIdentifier(txtOutgoing.Text, out message);
            if (message != null || rpt == null)
            {
                if (rpt == null)
                {
                    MessageBox.Show(this, "Kan ikke finde føderationspartner i ADFS: " + urnOfTrustingRealm, "Advarsel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    txtStatus.AppendText("Kan ikke opdatere ADFS informationen på: " + txtOutgoing.Text + ". Detaljer: " + message + Environment.NewLine); 
                }
                return;
            }

            // If the existing rule text cannot be parsed, continuing means the written result
            // holds only the new rules, so the user must confirm first.
            List<ClaimRuleExt> claimRules = PsAdfs2.ParseClaimRuleLanguageExt(rpt.IssuanceTransformRules, out isClaimrulesInvalid);
            if (isClaimrulesInvalid)
            {
                var dr = MessageBox.Show(this, "Kan ikke indlæse de eksistende Claims Rules, hvis du vælger at fortsætte vil de eksisterende Claim Rules blive overskrevet!\r\nVil du fortsætte?" + urnOfTrustingRealm, "Advarsel", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.No)
                    return;
            }

            txtStatus.AppendText("Opdaterer ADFS (Claim Rule) informationen på " + urnOfTrustingRealm + ", vent venligst." + Environment.NewLine);


            var newRules = new List<ClaimRuleExt>();
            // A message here is only logged; cd is still passed into every new rule, whatever was
            // returned.
            var cd = PsAdfs2.GetClaimDescription(new Uri("http://schemas.xmlsoap.org/claims/Group"), out message);
            if (message != null)
            {
                txtStatus.AppendText("Kan ikke opdatere ADFS informationen på: " + txtOutgoing.Text + ". Detaljer: " + message + Environment.NewLine); 
            }



            foreach (var kv in groupNameList)
            {
                var adGroupName = kv.Value;
                try
                {
                    // Searches only the OU's direct children for a group whose sAMAccountName
                    // equals the prefixed name, escaped so characters such as '*' match literally.
                    var groups = LDAPHelper.GetGroupsInContainer(ouPath, "(&(objectClass=group)(sAMAccountName=" + EscapeLdapFilterValue(adGroupName) + "))", System.DirectoryServices.SearchScope.OneLevel, new string[] { "objectSid" });
                    // If no group matches, no rule is built for that name, and nothing is logged.
                    if (groups.Count > 0)
                    {

                        // The first match's objectSid attribute holds the SID in binary form.
                        var sidBytes = (byte[])((Dictionary<string, object>)groups[0].Attributes)["objectSid"];
                        var groupName = adGroupName;
                        // Recovers the original claim name. With prefix "ABC_" and group
                        // "ABC_Admins", Substring(4) gives "Admins", which becomes the emitted
                        // claim value.
                        if (_prefixString.Length > 0)
                            groupName = groupName.Substring(_prefixString.Length);
                        // Converts the binary SID at offset 0 into its string form, which the rule
                        // matches against.
                        var sid = new SecurityIdentifier(sidBytes, 0);
                        // The rule is named after the prefixed AD group name, and that name is the
                        // key for merging with existing rules.
                        newRules.Add(new ClaimRuleExt(new StringBuilder(new EmitGroupClaimsRule { RuleName = adGroupName, Sid=sid.ToString(),OutgoingClaimDescription = cd, OutgoingClaimValue = groupName}.ToString())));
                    }


                }
                catch (Exception exp)
                {
                    txtStatus.AppendText("Kan ikke mappe gruppen: " + adGroupName + ". Detaljer: " + exp.Message + Environment.NewLine);                    
                }
            }

            if (newRules.Count > 0)
            {
                try
                {
                    // First pass: copies every existing rule into ruleList. An existing rule is
                    // replaced in place when a new rule has the same name and different text, so
                    // rule order is kept.
                    var mergedRules =
                        new List<object>(claimRules.ToArray());
                    int idx = -1;
                    bool isChangesMade = false;
                    var ruleList = new List<object>();
                    foreach (var rule in mergedRules)
                    {
                        ruleList.Add(rule);
                        // idx matches the position just added to ruleList, because every existing
                        // rule is appended before any replacement.
                        idx ++;
                        foreach (var newRule in newRules)
                        {
                            if (!(rule is ClaimRuleExt))
                            {
                                continue;
                            }

                            // Names are compared case-insensitively, so "abc_admins" and
                            // "ABC_Admins" count as the same rule.
                            if (newRule.RuleName.Equals(((ClaimRuleExt) rule).RuleName,
                                StringComparison.InvariantCultureIgnoreCase))
                            {
                                var currentRuleString = ((ClaimRuleExt)rule).ToClaimRuleString();
                                var newRuleString = newRule.ToString();
                                // An identical rule text is left alone and does not count as a
                                // change, so rerunning the import with nothing new writes nothing.
                                if (!currentRuleString.Equals(newRuleString))
                                {
                                    txtStatus.AppendText("Opdaterer Claim Rule: " + newRule.RuleName +Environment.NewLine);                                    
                                    ruleList[idx] = newRule;
                                    isChangesMade = true;

                                }
                            }
                        }
                    }
                    mergedRules = ruleList;
                    idx = -1;

                    // Second pass: appends each new rule whose name matches no rule in the merged
                    // list, after all existing rules.
                    foreach (var newRule in newRules)
                    {
                        if (newRule == null)
                        {
                            continue;
                        }
                        idx ++;
                        bool isFound=false;
                        foreach (var rule in mergedRules)
                        {
                            if (rule == null)
                            {
                                continue;
                            }
                            if (rule is ClaimRuleExt)
                            {
                                if (newRule.RuleName.Equals(((ClaimRuleExt) rule).RuleName,
                                    StringComparison.InvariantCultureIgnoreCase))
                                {
                                    isFound = true;
                                    break;
                                }
                            }
                        }
                        if (!isFound)
                        {
                            txtStatus.AppendText("Tilføjer Claim Rule: " + newRule.RuleName + Environment.NewLine);
                            mergedRules.Add(newRule);
                            isChangesMade = true;
                        }
                    }


                    // The trust is saved only when a rule was replaced or added. A message from
                    // the save becomes an exception, which the catch below logs.
                    if (isChangesMade)
                    {
                        rpt.IssuanceTransformRules = GetRulesString(mergedRules);
                        PsAdfs2.SetRelyingPartyTrust(rpt, out message);
                        if (message != null)
                            throw new Exception(message);
                    }

                    // The success line is written whether or not anything had to be saved.
                    txtStatus.AppendText("ADFS (Claim Rule) information på " + txtOutgoing.Text + ", er blevet opdateret!" + Environment.NewLine);
                   
                }
                catch (Exception exp)
                {
                    txtStatus.AppendText("Kan ikke opdatere ADFS (Claim Rule) information på: " + txtOutgoing.Text + ". Detaljer: " + exp.Message + Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// Collects the claim names from the list view, applies the prefix, creates the AD groups,
        /// then maps them to outgoing claims. The order matters because the mapping step looks up
        /// the new groups' SIDs.
        /// </summary>
        private void ImportGroups()
        {

            // Clears the status box so it shows only this run's log.
            txtStatus.Text = string.Empty;
            var ouPath = txtOU.Text;
            if (string.IsNullOrEmpty(ouPath))
            {
                MessageBox.Show(this, "Indtast distinguished name på den container som rollerne skal oprettes i", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            _prefixString = txtPrefix.Text.Trim();
            if (string.IsNullOrEmpty(_prefixString))
            {
                // The default button is No, so pressing Enter without a prefix cancels.
                DialogResult d = MessageBox.Show(this, "Du har ikke indtastet et præfiks, er du sikker på du vil fortsætte?", "Spørgsmål", MessageBoxButtons.YesNo, MessageBoxIcon.Information,
                                            MessageBoxDefaultButton.Button2);
                if (d != DialogResult.Yes)
                {
                    return;
                }
            }


            
            if (!string.IsNullOrEmpty(_prefixString))
            {
                // A prefix "ABC" becomes "ABC_"; "ABC_" is kept as is.
                if (!_prefixString.EndsWith("_", StringComparison.InvariantCultureIgnoreCase))
                {
                    _prefixString += "_";
                }
            }

            var nameList = new List<KeyValuePair<string, string>>();
            foreach (var item in this.listView.Items)
            {
                var lvi = (ListViewItem) item;
                var agc = (AdfsGroupClaim) lvi.Tag;
                var name = agc.GroupClaimName;
                if (!string.IsNullOrEmpty(_prefixString))
                    name = _prefixString + name;
                // Key is the claim name from the file and Value is the AD group name with the
                // prefix.
                nameList.Add(new KeyValuePair<string, string>(agc.GroupClaimName, name));
            }

            CreateGroupsInActiveDirectory(nameList, ouPath);

            string outgoingRealm = txtOutgoing.Text;
            // BtnImportClick has already rejected an empty URN, so through that path the mapping
            // step always runs.
            if (!string.IsNullOrEmpty(outgoingRealm))
            {
                CreateOutgoingClaimMappings(nameList,ouPath,outgoingRealm);
            }
            
        }


        /// <summary>
        /// Adds a claim description for each listed property where one is missing, then places a
        /// single LDAP rule mapping AD attributes to those claim types into the partner's issuance
        /// rules. It uses the same name-based merge as the group import.
        /// </summary>
        private void ImportProperties()
        {
            bool isClaimsRulesInvalid = false;
            txtStatus.Text = string.Empty;

            var outgoingRealm = txtOutgoing.Text;
            // With no partner URN the method returns without any message.
            if (!string.IsNullOrEmpty(outgoingRealm))
            {
                txtStatus.AppendText("Opretter forbindelse til ADFS føderationspartner: " + outgoingRealm + ", vent venligst." + Environment.NewLine);
            }
            else{ return;}
            string message;
            var rpt = PsAdfs2.GetRelyingPartyTrustByIdentifier(txtOutgoing.Text, out message);
            if (message != null || rpt == null)
            {
                if (rpt == null)
                {
                    MessageBox.Show(this, "Kan ikke finde føderationspartner i ADFS: " + outgoingRealm, "Advarsel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    txtStatus.AppendText("Kan ikke opdatere ADFS informationen på: " + txtOutgoing.Text + ". Detaljer: " + message + Environment.NewLine);
                }
                return;
            }

            // As with groups, an unparsable rule set is overwritten only after the user agrees.
            List<ClaimRuleExt> existingClaimRules = PsAdfs2.ParseClaimRuleLanguageExt(rpt.IssuanceTransformRules, out isClaimsRulesInvalid);
            if (isClaimsRulesInvalid)
            {
                var dr = MessageBox.Show(this, "Kan ikke indlæse de eksistende Claims Rules, hvis du vælger at fortsætte vil de eksisterende Claim Rules blive overskrevet!\r\nVil du fortsætte?" + outgoingRealm, "Advarsel", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.No)
                    return;
            }

            // The ClaimTypePrefix setting forms the base of every custom claim type URI.
            string claimPrefix = ConfigurationManager.AppSettings["ClaimTypePrefix"];

            var mapping = new Dictionary<string, ClaimDescription>();

            foreach (var item in this.listView.Items)
            {
                var lvi = (ListViewItem)item;

                var adProperty = (ADPropertyMapping)lvi.Tag;
                // Rows missing either name are skipped without a status line.
                if (!string.IsNullOrEmpty(adProperty.PropertyName) && !string.IsNullOrEmpty(adProperty.ADPropertyName))
                {
                    // Path.Combine joins the prefix and the property name, and the result is
                    // parsed as an absolute URI.
                    var cdUri = new Uri(Path.Combine(claimPrefix, adProperty.PropertyName));

                    txtStatus.AppendText("Henter: " + cdUri.AbsoluteUri + Environment.NewLine);
                    var cd = PsAdfs2.GetClaimDescription(cdUri, out message);
                    if (!string.IsNullOrEmpty(message))
                    {
                        throw new ApplicationException("Custom claim must exist: " + adProperty.PropertyName, new Exception(message));
                    }
                    // A missing description is created as accepted, offered and required. A
                    // failure while adding it stops the whole import with an exception.
                    if (cd == null)
                    {
                        cd = new ClaimDescription { ClaimType = cdUri, 
                            IsAccepted = true, 
                            IsOffered = true, 
                            IsRequired = true, 
                            Name = adProperty.PropertyName, 
                            Notes = "Claim til DMP (AD-attribut, der benyttes til federation.cyvotra.dk)" };
                        txtStatus.AppendText("Tilføjer Claim Description: " + cd.ClaimType.AbsoluteUri + Environment.NewLine);
                        PsAdfs2.AddClaimDescription(cd, out message);
                        if (!string.IsNullOrEmpty(message))
                        {
                            throw new ApplicationException("Failed to add Claim Description: " + adProperty.PropertyName, new Exception(message));
                        }
                    }
                    // Each AD attribute maps to one claim type only: if two rows name the same
                    // attribute, the first in sorted order wins and the second is skipped without
                    // a log line.
                    if (!mapping.ContainsKey(adProperty.ADPropertyName))
                    {
                        mapping.Add(adProperty.ADPropertyName,cd);
                        txtStatus.AppendText("ClaimType: "+cd.ClaimType.AbsoluteUri+ " er du mappet til AD attribut: " + adProperty.ADPropertyName+Environment.NewLine);
                    }
                }
            }


            if (mapping.Count > 0)
            {

                // All mappings go into one rule with a fixed name. Rerunning therefore replaces
                // that rule when its text differs, rather than adding a second one.
                var LDAPRule = new LdapClaimsRule { RuleName = "Attributmapninger til DMP", LdapAttributeMapping = mapping };

                var LDAPRuleExt = new ClaimRuleExt(new StringBuilder(LDAPRule.ToString()));


                // Same replace-in-place pass as in CreateOutgoingClaimMappings, but for the single
                // LDAP rule.
                var mergedRules = new List<object>(existingClaimRules.ToArray());
                int idx = -1;
                bool isChangesMade = false;
                var ruleList = new List<object>();
                foreach (var rule in mergedRules)
                {
                    ruleList.Add(rule);
                    idx++;

                    if (!(rule is ClaimRuleExt))
                    {
                        continue;
                    }

                    if (LDAPRuleExt.RuleName.Equals(((ClaimRuleExt)rule).RuleName,
                        StringComparison.InvariantCultureIgnoreCase))
                    {
                        var currentRuleString = ((ClaimRuleExt)rule).ToClaimRuleString();
                        var newRuleString = LDAPRuleExt.ToString();
                        if (!currentRuleString.Equals(newRuleString))
                        {
                            txtStatus.AppendText("Opdaterer Claim Rule: " + LDAPRuleExt.RuleName + Environment.NewLine);
                            ruleList[idx] = LDAPRuleExt;
                            isChangesMade = true;

                        }
                    }
                }

                mergedRules = ruleList;
                bool isFound = false;
                // Appends the LDAP rule at the end if no rule of that name exists.
                foreach (var rule in mergedRules)
                {
                    if (rule == null)
                    {
                        continue;
                    }
                    if (rule is ClaimRuleExt)
                    {
                        if (LDAPRuleExt.RuleName.Equals(((ClaimRuleExt)rule).RuleName,
                            StringComparison.InvariantCultureIgnoreCase))
                        {
                            isFound = true;
                            break;
                        }
                    }
                }
                if (!isFound)
                {

                    txtStatus.AppendText("Tilføjer Claim Rule: " + LDAPRuleExt.RuleName + Environment.NewLine);
                    mergedRules.Add(LDAPRuleExt);
                    isChangesMade = true;
                }


                // The trust is saved only if the rule was replaced or added; a save message is
                // rethrown as an ApplicationException.
                if (isChangesMade)
                {
                    rpt.IssuanceTransformRules = GetRulesString(mergedRules);
                    PsAdfs2.SetRelyingPartyTrust(rpt, out message);
                    if (!string.IsNullOrEmpty(message))
                    {
                        throw new ApplicationException("Error when saving (Claim Rule) to : " + txtOutgoing.Text +". Detaljer:"+message, new Exception(message));
                    }
                }

                txtStatus.AppendText("ADFS (Claim Rule) information på føderationspartner: " + txtOutgoing.Text + ", er blevet opdateret!" + Environment.NewLine);

            }

        }

        /// <summary>
        /// Changing mode clears the list, because the Tag objects differ by mode and the import
        /// code casts them. The OU, prefix and AD test controls are used only in group mode.
        /// </summary>
        private void RadioCustomClaims_CheckedChanged(object sender, EventArgs e)
        {
            listView.Items.Clear();
            if (RadioGroupClaims.Checked)
            {
                txtOU.Enabled = true;
                txtPrefix.Enabled = true;
                btnTestAD.Enabled = true;
            }
            else
            {
                txtOU.Enabled = false;
                txtPrefix.Enabled = false;
                btnTestAD.Enabled = false;
            }
        }

        /// <summary>
        /// Deserializes the chosen file as the type the current mode expects, sorts it and fills
        /// the list view. Any failure, including a file of the wrong type, disables the details box
        /// and shows one error message.
        /// </summary>
        private void BtnBrowseClick(object sender, EventArgs e)
        {
            var result = openFileDialog.ShowDialog(this);
            if (result == DialogResult.OK)
            {

                var selectedFile = openFileDialog.FileName;
                try
                {
                    if (!File.Exists(selectedFile))
                    {
                        throw new ApplicationException("File does not exist: " + selectedFile);
                    }
                    if (RadioGroupClaims.Checked)
                    {
                        var serializer = new XmlSerializer(typeof(List<AdfsGroupClaim>));
                        List<AdfsGroupClaim> xlist;
                        // CloseInput closes the file stream with the reader. DTDs are ignored and
                        // no XmlResolver is set, so no external resources are fetched while
                        // reading.
                        using (var reader = XmlReader.Create(File.OpenRead(selectedFile), new XmlReaderSettings { CloseInput = true, DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                            xlist = (List<AdfsGroupClaim>)serializer.Deserialize(reader);
                        // Sorting before display fixes the order later used during import.
                        xlist.Sort(new AdfsGroupClaimComparer());

                        groupBoxDetails.Enabled = true;
                        listView.Items.Clear();
                        lblGroupCount.Text = xlist.Count.ToString();
                        foreach (var agc in xlist)
                        {
                            // The item's Tag keeps the deserialized object; ImportGroups casts it
                            // back to read the claim name.
                            var item = new ListViewItem(agc.GroupClaimName) { Tag = agc };
                            listView.Items.Add(item);
                        }
                    }
                    else if (RadioCustomClaims.Checked)
                    {
                        var serializer = new XmlSerializer(typeof (List<ADPropertyMapping>));
                        List<ADPropertyMapping> xlist;
                        using (var reader = XmlReader.Create(File.OpenRead(selectedFile), new XmlReaderSettings { CloseInput = true, DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                            xlist = (List<ADPropertyMapping>)serializer.Deserialize(reader);
                        xlist.Sort(new ADPropertyMappingComparer());

                        groupBoxDetails.Enabled = true;
                        listView.Items.Clear();
                        lblGroupCount.Text = xlist.Count.ToString();
                        foreach (var adm in xlist)
                        {
                            var item = new ListViewItem(adm.PropertyName) { Tag = adm };
                            listView.Items.Add(item);
                        }

                    }
                }
                catch (Exception exp)
                {
                    // Disabling the details box blocks further actions on a list that may be stale
                    // or empty.
                    groupBoxDetails.Enabled = false;
                    MessageBox.Show(this, "Filen kan ikke importeres. Verificér at du har valgt \"Importér roller\" hvis du vil importere roller og \"Importér attributter\" når du vil importere attributter. Detaljer: " + exp.Message, "Fejl opstået", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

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
        /// TestActiveDirectoryConnection always sets ex, so the branch that adds the exception
        /// message is the one that runs.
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
        /// Validation runs in order: a loaded list, a partner URN, and a readable ADFS
        /// configuration. Group mode also checks the OU, then the matching import runs. Each failed
        /// check shows its own warning and stops.
        /// </summary>
        private void BtnImportClick(object sender, EventArgs e)
        {
            Exception ex;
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
            // The ADFS check needs the Group claim description even when importing attributes.
            if (!TestAdfsConfigurationPath(out ex))
            {
                MessageBox.Show(this, "ADFS konfigurationen kan ikke læses: " + ex.Message, "Advarsel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }


            if (RadioGroupClaims.Checked)
            {
                // Only group import needs Active Directory, so the OU check is skipped for
                // attributes.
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
                ImportProperties();
            }
        }

        /// <summary>
        /// Closes the form only after the user confirms.
        /// </summary>
        private void BtnCloseClick(object sender, EventArgs e)
        {
            DialogResult dr = MessageBox.Show(this, "Er du sikker på du vil afslutte?", "Spørgsmål", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                Close();
            }
        }

        private void MainFormFase1_Load(object sender, EventArgs e)
        {

        }
    }
}
