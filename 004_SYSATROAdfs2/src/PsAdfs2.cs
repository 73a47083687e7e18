/*
 * Wraps the AD FS PowerShell cmdlets for attribute stores, claim descriptions, claims provider
 * trusts, relying party trusts and federation service properties in static C# methods, and splits
 * claim-rule text into rule objects. Every method that runs a cmdlet opens its own runspace with
 * the ADFS2 snap-in through PsHelper and collects the cmdlet parameters in a name-to-value
 * dictionary through AddParameter. It then flattens that dictionary into parallel name and value
 * arrays for PsHelper.CreateParameters and runs one command, returning the error text
 * PsHelper.InvokeCommand reports through the out errorDescription string. Get methods copy each
 * returned BaseObject onto a new local resource object with PropetiesMapper. The attribute store,
 * identifier- and name-keyed claims provider trust, and properties Set methods first read the
 * current object and send only the parameters whose values differ.
 */
using System;
using System.Collections.Generic;
using SYSATRO.Adfs2.Resources;
using SYSATRO.Adfs2.Resources.Rules;
using System.Collections;
using System.Linq;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Management.Automation;

namespace SYSATRO.Adfs2
{
    /// <summary>
    /// Static class with no fields. Each cmdlet wrapper creates its runspace inside a using block
    /// and disposes it before returning, so no PowerShell session state carries from one call to
    /// the next.
    /// </summary>
    public static class PsAdfs2
    {
        #region AttributeStore
        /// <summary>
        /// Forwards the store's four fields to the validating overload. attributeStore itself is
        /// not null-checked, so a null argument fails on the first property read instead of with an
        /// ArgumentNullException.
        /// </summary>
        public static void AddAttributeStore(AttributeStore attributeStore, out string errorDescription)
        {
            AddAttributeStore(attributeStore.Configuration, attributeStore.Name, attributeStore.TypeQualifiedName, attributeStore.StoreType, out errorDescription);
        }

        /// <summary>
        /// Adds a store that is described either by a type-qualified name or by a built-in
        /// storeType, never by both. name and configuration are always sent, while
        /// typeQualifiedName and storeType are sent only when non-null.
        /// </summary>
        public static void AddAttributeStore(Hashtable configuration, String name, String typeQualifiedName, String storeType, out String errorDescription)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            // Only one of the two may be set, and an empty string counts as unset here. For
            // example, typeQualifiedName "X" with storeType "" passes this check, and "" is still
            // sent later because AddParameter only drops null.
            if (!String.IsNullOrEmpty(typeQualifiedName) && !String.IsNullOrEmpty(storeType))
            {
                throw new ArgumentException("storeType may not have a value when typeQualifiedName has been set");
            }
            // Contains on a string array uses default ordinal string equality, so the match is
            // case-sensitive: "LDAP" passes and "ldap" throws. A null or empty storeType skips the
            // check entirely.
            if (!String.IsNullOrEmpty(storeType) && !(new String[] { "LDAP", "ActiveDirectory", "SQL" }.Contains(storeType)))
            {
                throw new ArgumentException("storeType is not valid, use LDAP, ActiveDirectory or SQL - invalid : " + storeType);
            }
            // The runspace is disposed when the using block ends, after InvokeCommand has
            // returned, so nothing from this command outlives the call.
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // Keys are cmdlet parameter names. PowerShell binds parameter names
                // case-insensitively, so the lowercase "name" still binds to -Name.
                var _parameters = new Dictionary<string, object>() { { "name", name }, { "Configuration", configuration } };
                // AddParameter drops null values, so an unset typeQualifiedName or storeType is
                // left off the command line rather than passed as $null.
                AddParameter(_parameters, "TypeQualifiedName", typeQualifiedName);
                AddParameter(_parameters, "StoreType", storeType);
                // Names and values are collected in the same pass over Keys, so index i of both
                // lists describes the same parameter, which is the pairing CreateParameters
                // expects.
                var _parameterNames = new List<string>();
                var _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                // CreateParameters receives the two arrays side by side; keeping their lengths and
                // order aligned is what keeps each value attached to its name.
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                // errorDescription is whatever InvokeCommand reports; this method returns nothing
                // else, so callers must check that string to learn whether the add worked.
                PsHelper.InvokeCommand(runspace, "Add-ADFSAttributeStore", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Lists every attribute store. The result is never null: it is empty when the cmdlet
        /// returns nothing, and shorter than the cmdlet output when some entries have a null
        /// BaseObject.
        /// </summary>
        public static List<AttributeStore> GetAttributeStore(out String errorDescription)
        {
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // Passing null parameters runs Get-ADFSAttributeStore without arguments, which
                // asks for all stores.
                var _results = PsHelper.InvokeCommand(runspace, "Get-ADFSAttributeStore", null, out errorDescription);
                List<AttributeStore> _listReturn = new List<AttributeStore>();
                if (_results.Length > 0)
                {
                    foreach (var _item in _results)
                    {
                        // A result without a wrapped object carries nothing to copy, so it is
                        // skipped rather than added as an empty AttributeStore.
                        if (_item.BaseObject == null)
                        {
                            continue;
                        }
                        var _copy = new AttributeStore();
                        // PropetiesMapper copies property values from the snap-in object onto the
                        // local AttributeStore, so callers get the local type rather than the
                        // PowerShell object.
                        PropetiesMapper.CopyPropertiesTo(_item.BaseObject, _copy);
                        _listReturn.Add(_copy);
                    }
                }
                return _listReturn;
            }
        }

        /// <summary>
        /// Returns the store only when the cmdlet yields exactly one object whose BaseObject is
        /// non-null. Zero matches and several matches both give null, so null alone does not say
        /// which happened; errorDescription must be checked for cmdlet errors.
        /// </summary>
        public static AttributeStore GetAttributeStore(String name, out String errorDescription)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // Filters on -Name, so the cmdlet itself does the matching.
                var _psParams = PsHelper.CreateParameters(new String[] { "Name" }, new object[] { name });
                var _results = PsHelper.InvokeCommand(runspace, "Get-ADFSAttributeStore", _psParams, out errorDescription);
                if (_results.Length == 1 && _results[0].BaseObject != null)
                {
                    var _copy = new AttributeStore();
                    PropetiesMapper.CopyPropertiesTo(_results[0].BaseObject, _copy);
                    return _copy;
                }
                return null;
            }
        }

        /// <summary>
        /// Passes Name as both the target and the new name, so through this overload a store can
        /// only have its configuration changed, never be renamed.
        /// </summary>
        public static void SetAttributeStore(AttributeStore attributeStore, out String errorDescription)
        {
            SetAttributeStore(attributeStore.Name, attributeStore.Name, attributeStore.Configuration, out errorDescription);
        }

        /// <summary>
        /// Finds the store under targetName and gives it attributeStore.Name and
        /// attributeStore.Configuration, which allows a rename.
        /// </summary>
        public static void SetAttributeStore(string targetName, AttributeStore attributeStore, out String errorDescription)
        {
            // Checked here because the next line reads attributeStore's properties; targetName is
            // checked by the overload it calls.
            if (attributeStore == null)
            {
                throw new ArgumentNullException("attributeStore");
            }
            SetAttributeStore(targetName, attributeStore.Name, attributeStore.Configuration, out errorDescription);
        }

        /// <summary>
        /// Reads the store first and sends Set-ADFSAttributeStore only with the parts that differ.
        /// If no single store matches, or the read reports an error, no command runs and
        /// errorDescription keeps the value the read produced.
        /// </summary>
        public static void SetAttributeStore(String targetName, String name, Hashtable configuration, out String errorDescription)
        {
            if (targetName == null)
            {
                throw new ArgumentNullException("targetName");
            }
            // This read opens its own runspace, separate from the one used for the update below.
            AttributeStore current = GetAttributeStore(targetName, out errorDescription);
            // current is null when zero or several stores matched; errorDescription is non-null
            // when the read reported a problem. Either one stops the update.
            if ((current != null) && (errorDescription == null))
            {
                using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
                {
                    // TargetName is always present, so the dictionary already holds one entry
                    // before any change is found.
                    var _parameters = new Dictionary<string, object>() { { "TargetName", targetName } };
                    // Only a changed name is sent. AddParameter still skips a null name, so a
                    // store cannot be renamed to null through this path.
                    if (current.Name != name)
                    {
                        AddParameter(_parameters, "name", name);
                    }
                    // PsHelper.ComparesTo decides whether the two hashtables are equal;
                    // Configuration is sent only when they differ.
                    if (!PsHelper.ComparesTo(current.Configuration, configuration))
                    {
                        AddParameter(_parameters, "Configuration", configuration);
                    }
                    // A count above one means at least one change beyond TargetName. For example,
                    // an unchanged name with an equal configuration leaves the count at 1, so no
                    // Set command runs and errorDescription stays as the read left it.
                    if (_parameters.Count > 1)
                    {
                        var _parameterNames = new List<string>();
                        var _parameterValues = new List<object>();
                        foreach (var _item in _parameters.Keys)
                        {
                            _parameterNames.Add(_item);
                            _parameterValues.Add(_parameters[_item]);
                        }
                        var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                        // errorDescription is overwritten only when the Set command actually runs.
                        PsHelper.InvokeCommand(runspace, "Set-ADFSAttributeStore", _psParams, out errorDescription);
                    }
                }
            }
        }

        /// <summary>
        /// Removes by the store's Name. A null attributeStore fails on the property read, and a
        /// null Name throws ArgumentNullException in the overload it calls.
        /// </summary>
        public static void RemoveAttributeStore(AttributeStore attributeStore, out String errorDescription)
        {
            RemoveAttributeStore(attributeStore.Name, out errorDescription);
        }

        /// <summary>
        /// Removes the store whose name equals targetName through Remove-ADFSAttributeStore.
        /// </summary>
        public static void RemoveAttributeStore(String targetName, out String errorDescription)
        {
            if (targetName == null)
            {
                throw new ArgumentNullException("targetName");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // The dictionary only ever holds TargetName here, and targetName is already known
                // to be non-null, so the one-entry dictionary always reaches CreateParameters.
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetName", targetName);
                var _parameterNames = new List<string>();
                // The value list is typed string because only the string target name is stored.
                // The cast below would throw InvalidCastException if a non-string value were ever
                // added to the dictionary.
                var _parameterValues = new List<string>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add((string)_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Remove-ADFSAttributeStore", _psParams, out errorDescription);
            }
        }

        #endregion AttributeStore

        #region ClaimDescription
        /// <summary>
        /// Forwards every field of claimDescription to the full overload. A null claimDescription
        /// fails on the first property read.
        /// </summary>
        public static void AddClaimDescription(ClaimDescription claimDescription, out string errorDescription)
        {
            AddClaimDescription(claimDescription.Name, claimDescription.ClaimType, claimDescription.IsAccepted, claimDescription.IsOffered, claimDescription.IsRequired, claimDescription.Notes, out errorDescription);
        }

        /// <summary>
        /// Example :
        /// Add-ADFSClaimDescription -Name "Role" -ClaimType "http://schemas.microsoft.com/ws/2008/06/identity/claims/role" -IsAccepted $true -IsOffered $true -IsRequired $false -Notes "Notes"
        /// </summary>
        /// <param name="Name" type="string"></param>
        /// <param name="ClaimType" type="string"> |url|. This is http://schemas.microsoft.com/ws/2008/06/identity/claims/role, http://schemas.microsoft.com/ws/2008/06/identity/claims/authenticationmethod, or any custom URIs used by your SPs</param>
        /// <param name="IsAccepted" type="bool"></param>
        /// <param name="IsOffered" type="bool"></param>
        /// <param name="IsRequired" type="bool"></param>
        /// <param name="Notes" type="string"></param>
        public static void AddClaimDescription(String name, Uri claimType, bool isAccepted, bool isOffered, bool isRequired, String notes, out String errorDescription)
        {
            // name and claimType are both required; the checks run before a runspace is created,
            // so bad input costs no PowerShell work.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (claimType == null)
            {
                throw new ArgumentException("claimType");
            }
            // A null notes becomes the empty string, so Notes is always bound on the command.
            if (notes == null)
            {
                notes = String.Empty;
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // All six parameters are always passed. The booleans go as 1 or 0, which
                // PowerShell converts back to $true or $false: isAccepted true and isRequired
                // false send IsAccepted 1 and IsRequired 0.
                var _psParams = PsHelper.CreateParameters(new string[] { "name", "ClaimType", "IsAccepted", "IsOffered", "IsRequired", "Notes" }, new object[] { name, claimType, (isAccepted ? 1 : 0), (isOffered ? 1 : 0), (isRequired ? 1 : 0), notes });
                // The outcome is reported only through errorDescription.
                PsHelper.InvokeCommand(runspace, "Add-ADFSClaimDescription", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Get-ADFSClaimDescription
        /// </summary>
        public static List<ClaimDescription> GetClaimDescription(out String errorDescription)
        {
            // Lists every claim description. The list is never null and leaves out results whose
            // BaseObject is null.
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // No parameters, so the cmdlet returns every description.
                var _results = PsHelper.InvokeCommand(runspace, "Get-ADFSClaimDescription", null, out errorDescription);
                List<ClaimDescription> _listReturn = new List<ClaimDescription>();
                if (_results.Length > 0)
                {
                    foreach (var _item in _results)
                    {
                        if (_item.BaseObject == null)
                        {
                            continue;
                        }
                        // Each surviving result is copied onto a new local ClaimDescription, so
                        // callers never hold the PowerShell objects.
                        var _copy = new ClaimDescription();
                        PropetiesMapper.CopyPropertiesTo(_item.BaseObject, _copy);
                        _listReturn.Add(_copy);
                    }
                }
                return _listReturn;
            }
        }

        /// <summary>
        /// Get-ADFSClaimDescription
        /// </summary>
        /// <param name="name" type="string"></param>
        public static List<ClaimDescription> GetClaimDescription(String name, out String errorDescription)
        {
            // Returns every description whose name matches, as a list that may be empty or hold
            // several entries, unlike the claim-type lookup, which returns one object or null.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // The -Name filter is applied by the cmdlet, not in this code.
                var _psParams = PsHelper.CreateParameters(new String[] { "Name" }, new object[] { name });
                var _results = PsHelper.InvokeCommand(runspace, "Get-ADFSClaimDescription", _psParams, out errorDescription);
                var _listReturn = new List<ClaimDescription>();
                if (_results.Length > 0)
                {
                    foreach (var _item in _results)
                    {
                        if (_item.BaseObject == null)
                        {
                            continue;
                        }
                        // Same copy step as the unfiltered overload, applied only to the matches
                        // with a non-null BaseObject.
                        var _copy = new ClaimDescription();
                        PropetiesMapper.CopyPropertiesTo(_item.BaseObject, _copy);
                        _listReturn.Add(_copy);
                    }
                }
                return _listReturn;
            }
        }

        /// <summary>
        /// Get-ADFSClaimDescription
        /// </summary>
        /// <param name="claimType" type="string"> |url|. This is http://schemas.microsoft.com/ws/2008/06/identity/claims/role, http://schemas.microsoft.com/ws/2008/06/identity/claims/authenticationmethod, or any custom URIs used by your SPs</param>
        public static ClaimDescription GetClaimDescription(Uri claimType, out String errorDescription)
        {
            // Looks up a single description by claim type URI; only exactly one result yields an
            // object.
            if (claimType == null)
            {
                throw new ArgumentNullException("claimType");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _psParams = PsHelper.CreateParameters(new String[] { "ClaimType" }, new object[] { claimType.AbsoluteUri });
                var _results = PsHelper.InvokeCommand(runspace, "Get-ADFSClaimDescription", _psParams, out errorDescription);
                // Zero or several matches both fall through to null.
                if (_results.Length == 1)
                {
                    // A lone result with no wrapped object also gives null rather than an empty
                    // ClaimDescription.
                    if (_results[0].BaseObject == null)
                    {
                        return null;
                    }
                    var _copy = new ClaimDescription();
                    PropetiesMapper.CopyPropertiesTo(_results[0].BaseObject, _copy);
                    return _copy;
                }
                return null;
            }
        }

        /// <summary>
        /// Set-ADFSClaimDescription
        /// </summary>
        /// <param name="Name" type="string"></param> |required|
        public static void SetClaimDescription(string targetName, String name, out String errorDescription)
        {
            // Finds every description named targetName, renames each copy in memory and writes it
            // back keyed by its own claim type. If several match, each Set call overwrites
            // errorDescription, so only the last call's error survives; if none match, nothing is
            // sent and errorDescription holds the lookup's value. A null targetName throws
            // ArgumentNullException from the lookup.
            var claimDescriptions = GetClaimDescription(targetName, out errorDescription);
            foreach (ClaimDescription item in claimDescriptions)
            {
                // The rename happens only on the local copy; nothing changes on the server until
                // the Set call on the next line runs.
                item.Name = name;
                // The description is targeted by ClaimType because Name is being changed and can
                // no longer identify the old entry.
                SetClaimDescription(item.ClaimType, item, out errorDescription);
            }
        }

        /// <summary>
        /// Targets the description by its own ClaimType, so the claim type cannot be changed
        /// through this overload; all other fields are written.
        /// </summary>
        public static void SetClaimDescription(ClaimDescription claimDescription, out String errorDescription)
        {
            SetClaimDescription(claimDescription.ClaimType, claimDescription, out errorDescription);
        }

        /// <summary>
        /// Set-ADFSClaimDescription
        /// 
        /// string Name	Required
        /// string|url ClaimType	Required
        /// bool IsAccepted	Optional
        /// bool IsOffered	Optional
        /// bool IsRequired	Optional
        /// string Notes	Optional
        /// string TargetName	Required
        /// </summary>
        /// <param name="claimDescription" type="ClaimDescription"></param> |required|
        public static void SetClaimDescription(string targetName, ClaimDescription claimDescription, out String errorDescription)
        {
            // The target is found by name, which is passed as TargetName.
            if (targetName == null)
            {
                throw new ArgumentNullException("targetName");
            }
            if (claimDescription == null)
            {
                throw new ArgumentNullException("claimDescription");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // Every field of claimDescription is sent, not just the changed ones, so this is a
                // full overwrite of the entry. A null Notes goes as "", and the three flags go as
                // 1 or 0.
                var _psParams = PsHelper.CreateParameters(new String[] { "TargetName", "Name", "ClaimType", "IsAccepted", "IsOffered", "IsRequired", "Notes" }, new object[] { targetName, claimDescription.Name, claimDescription.ClaimType, (claimDescription.IsAccepted ? 1 : 0), (claimDescription.IsOffered ? 1 : 0), (claimDescription.IsRequired ? 1 : 0), claimDescription.Notes ?? String.Empty });
                // The result of the overwrite is reported only through errorDescription.
                PsHelper.InvokeCommand(runspace, "Set-ADFSClaimDescription", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Set-ADFSClaimDescription
        /// 
        /// string Name
        /// string|url ClaimType
        /// bool IsAccepted
        /// bool IsOffered
        /// bool IsRequired
        /// string Notes
        /// string|url TargetClaimType
        /// 
        /// </summary>
        /// <param name="targetClaimType" type="string"> |url|</param> |required|
        /// <param name="claimDescription" type="ClaimDescription"></param> |required|
        public static void SetClaimDescription(Uri targetClaimType, ClaimDescription claimDescription, out String errorDescription)
        {
            // Here the existing entry is found by TargetClaimType, so Name and every other field
            // may change.
            if (targetClaimType == null)
            {
                throw new ArgumentNullException("targetClaimType");
            }
            if (claimDescription == null)
            {
                throw new ArgumentNullException("claimDescription");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // targetClaimType is passed as the Uri object itself; all seven parameters are
                // always sent, with Notes null sent as "".
                var _psParams = PsHelper.CreateParameters(new String[] { "TargetClaimType", "Name", "ClaimType", "IsAccepted", "IsOffered", "IsRequired", "Notes" }, new object[] { targetClaimType, claimDescription.Name, claimDescription.ClaimType, (claimDescription.IsAccepted ? 1 : 0), (claimDescription.IsOffered ? 1 : 0), (claimDescription.IsRequired ? 1 : 0), claimDescription.Notes ?? String.Empty });
                PsHelper.InvokeCommand(runspace, "Set-ADFSClaimDescription", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Remove-ADFSClaimDescription
        /// </summary>
        /// <param name="targetClaimType" type="string"> |url|</param> |required|
        public static void RemoveClaimDescription(Uri targetClaimType, out String errorDescription)
        {
            // The null check comes before AbsoluteUri is read below, which would otherwise throw a
            // NullReferenceException.
            if (targetClaimType == null)
            {
                throw new ArgumentNullException("targetClaimType");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // The target goes as its AbsoluteUri string, the same form the claim-type lookup
                // sends.
                var _psParams = PsHelper.CreateParameters(new String[] { "TargetClaimType" }, new object[] { targetClaimType.AbsoluteUri });
                PsHelper.InvokeCommand(runspace, "Remove-ADFSClaimDescription", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Removes by the description's own ClaimType; a null argument fails on the property read,
        /// and a null ClaimType throws ArgumentNullException in the Uri overload.
        /// </summary>
        public static void RemoveClaimDescription(ClaimDescription claimDescription, out String errorDescription)
        {
            RemoveClaimDescription(claimDescription.ClaimType, out errorDescription);
        }

        /// <summary>
        /// Remove-ADFSClaimDescription
        /// </summary>
        /// <param name="targetName" type="string"> </param> |required|
        public static void RemoveClaimDescription(String targetName, out String errorDescription)
        {
            // Removes by display name instead of by claim type.
            if (targetName == null)
            {
                throw new ArgumentNullException("targetName");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // The single TargetName parameter is the only thing sent.
                var _psParams = PsHelper.CreateParameters(new String[] { "TargetName" }, new object[] { targetName });
                PsHelper.InvokeCommand(runspace, "Remove-ADFSClaimDescription", _psParams, out errorDescription);
            }
        }
        #endregion ClaimDescription

        #region ClaimsProviderTrust

        /// <summary>
        /// Checks the argument and forwards every field of the trust to the full Add overload,
        /// where null fields are left off the command.
        /// </summary>
        public static void AddClaimsProviderTrust(ClaimsProviderTrust claimsProviderTrust, out string errorDescription)
        {
            if (claimsProviderTrust == null)
            {
                throw new ArgumentNullException("claimsProviderTrust");
            }
            AddClaimsProviderTrust(claimsProviderTrust.Identifier, claimsProviderTrust.Name, claimsProviderTrust.TokenSigningCertificates, claimsProviderTrust.AcceptanceTransformRules, claimsProviderTrust.AcceptanceTransformRulesFile, claimsProviderTrust.AllowCreate, claimsProviderTrust.AutoUpdateEnabled, claimsProviderTrust.ClaimsOffered, claimsProviderTrust.Enabled, claimsProviderTrust.EncryptionCertificate, claimsProviderTrust.MetadataUrl, claimsProviderTrust.MonitoringEnabled, claimsProviderTrust.Notes, claimsProviderTrust.ProtocolProfile, claimsProviderTrust.RequiredNameIdFormat, claimsProviderTrust.RequiresEncryptedNameId, claimsProviderTrust.RequireSignedSamlRequests, claimsProviderTrust.SamlAuthenticationRequestIndex, claimsProviderTrust.SamlAuthenticationRequestParameters, claimsProviderTrust.SamlAuthenticationRequestProtocolBinding, claimsProviderTrust.SamlEndpoints, claimsProviderTrust.SignatureAlgorithm, claimsProviderTrust.SigningCertRevocationCheck, claimsProviderTrust.WSFedEndpoint, out errorDescription);
        }

        /// <summary>
        /// Add-ADFSClaimsProviderTrust - current command
        /// 
        /// An object or array of objects that represent new configuration of claims provider trust configured for this federation service.
        /// 
        /// Add-ADFSClaimsProviderTrust -Name "Name" [-AcceptanceTransformRules <String>] [-AcceptanceTransformRulesFile <String>] [-AllowCreate <Boolean>] [-AutoUpdateEnabled <Boolean>] [-ClaimsOffered <ClaimDescription[]>] [-Enabled <Boolean>] [-EncryptionCertificate <X509Certificate2>] [-Identifier <String>] [-MetadataURL <Uri>] [-MonitoringEnabled <Boolean>] [-Notes <String>] [-ProtocolProfile <String>] [-RequiredNameIdFormat <Uri>] [-RequiresEncryptedNameID <Nullable[Boolean]>] [-RequireSignedSamlRequests <Nullable[Boolean]>] [-SamlAuthenticationRequestIndex <Int32>] [-SamlAuthenticationRequestParameters <String>] [-SamlAuthenticationRequestProtocolBinding <String>] [-SamlEndpoint <SamlEndpoint[]>] [-SignatureAlgorithm <String>] [-SigningCertificateRevocationCheck <String>] [-TokenSigningCertificate <X509Certificate2[]>] [-WSFedEndpoint <Uri>] [<CommonParameters>]
        /// Add-AdfsClaimsProviderTrust -Name <string> [-TokenSigningCertificates <X509Certificate2[]>] [-AdAuthenticationUrl <Uri>] [-AutoUpdateEnabled <Boolean>] [-ClaimsOffered <ClaimDescription[]>] [-Enabled <Boolean>] [-Identifier <string>] [-Issuer <Uri>] [-MetadataUrl <Uri>] [-MonitoringEnabled <Boolean>] [-Notes <string>] [-PassiveLogOnUri <Uri>] [-RequireSignedSamlRequests <bool?>] [-SamlEndpoints <SamlEndpoint[]>] [-SignatureAlgorithm <string>] [-SigningCertificateRevocationCheck <string>] [-WSFedEndpoint <Uri>]
        /// Add-AdfsClaimsProviderTrust -Name <string> [-AllowCreate <bool>] [-AutoUpdateEnabled <Boolean>] [-ClaimsOffered <ClaimDescription[]>] [-Enabled <Boolean>] [-Identifier <string>] [-MetadataUrl <Uri>] [-MonitoringEnabled <Boolean>] [-Notes <string>] [-OrganizationalAccountSuffix <string[]>] [-RequireSignedSamlRequests <bool?>] [-SamlAuthenticationRequestIndex <int?>] [-SamlAuthenticationRequestParameters <string>] [-SamlAuthenticationRequestProtocolBinding <string>] [-SamlEndpoints <SamlEndpoint[]>] [-SignatureAlgorithm <string>] [-SigningCertificateRevocationCheck <string>] [-Type <OrganizationalAccountStoreType?>] [-WSFedEndpoint <Uri>] [-WSTrustEndpoint <Uri>]
        /// Add-AdfsClaimsProviderTrust -Name <string> [-AcceptanceTransformRules <string>] [-AcceptanceTransformRulesFile <string>] [-AllowCreate <Boolean>] [-AutoUpdateEnabled <Boolean>] [-ClaimsOffered <ClaimDescription[]>] [-Enabled <Boolean>] [-EncryptionCertificate <X509Certificate2>] [-Identifier <string>] [-MetadataUrl <Uri>] [-MonitoringEnabled <Boolean>] [-Notes <string>] [-ProtocolProfile <string>] [-RequiredNameIdFormat <Uri>] [-RequiresEncryptedNameId <bool?>] [-RequireSignedSamlRequests <bool?>] [-SamlAuthenticationRequestIndex <int>] [-SamlAuthenticationRequestParameters <string>] [-SamlAuthenticationRequestProtocolBinding <string>] [-SamlEndpoints <SamlEndpoint[]>] [-SignatureAlgorithm <string>] [-SigningCertificateRevocationCheck <string>] [-TokenSigningCertificates <X509Certificate2[]>] [-WSFedEndpoint <Uri>]
        /// </summary>
        public static void AddClaimsProviderTrust(
            string identifier,
            string name,
            List<X509Certificate2> tokenSigningCertificate,
            string acceptanceTransformRules,
            string acceptanceTransformRulesFile,
            bool allowCreate,
            bool autoUpdateEnabled,
            List<ClaimDescription> claimOffered,
            bool enabled,
            X509Certificate2 encryptionCertificate,
            Uri metadataUrl,
            bool monitoringEnabled,
            string notes,
            string protocolProfile,
            Uri requiredNameIdFormat,
            bool? requiresEncryptedNameId,
            bool? requiresSigenedSamlRequests,
            Int32 samlAuthenticationRequestIndex,
            string samlAuthenticationRequestParameters,
            string samlAuthenticationRequestProtocolBinding,
            List<SamlEndpoint> samlEndpoint,
            string signatureAlgorithm,
            string signingCertRevocationCheck,
            Uri wSFedEndpoint,
            out String errorDescription
            )
        {
            // Only name is required; every other argument is optional and omitted when null.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // Name is placed by the initializer; a second AddParameter call with "Name" would
                // throw because Dictionary.Add rejects duplicate keys.
                var _parameters = new Dictionary<string, object>() { { "Name", name } };
                AddParameter(_parameters, "Identifier", identifier);
                // The cmdlet takes an array, so the list is converted. A null list stays null, and
                // AddParameter then leaves the parameter out.
                AddParameter(_parameters, "TokenSigningCertificate", tokenSigningCertificate == null ? null : tokenSigningCertificate.ToArray());
                AddParameter(_parameters, "AcceptanceTransformRules", acceptanceTransformRules);
                AddParameter(_parameters, "AcceptanceTransformRulesFile", acceptanceTransformRulesFile);
                // bool is a value type and boxes to a non-null object, so AllowCreate is always
                // sent, false included. The same holds for AutoUpdateEnabled, Enabled,
                // MonitoringEnabled and SamlAuthenticationRequestIndex, where 0 is sent as 0.
                AddParameter(_parameters, "AllowCreate", allowCreate);
                AddParameter(_parameters, "AutoUpdateEnabled", autoUpdateEnabled);
                // The local ClaimDescription list is sent as an array without conversion to the
                // snap-in type, unlike the Set overloads below.
                AddParameter(_parameters, "ClaimOffered", claimOffered == null ? null : claimOffered.ToArray());
                AddParameter(_parameters, "Enabled", enabled);
                AddParameter(_parameters, "EncryptionCertificate", encryptionCertificate);
                AddParameter(_parameters, "MetadataURL", metadataUrl);
                AddParameter(_parameters, "MonitoringEnabled", monitoringEnabled);
                AddParameter(_parameters, "Notes", notes);
                AddParameter(_parameters, "ProtocolProfile", protocolProfile);
                AddParameter(_parameters, "RequiredNameIdFormat", requiredNameIdFormat);
                // A bool? with no value boxes to null, so RequiresEncryptedNameID is omitted; only
                // true or false is actually sent.
                AddParameter(_parameters, "RequiresEncryptedNameID", requiresEncryptedNameId);
                AddParameter(_parameters, "RequireSignedSamlRequests", requiresSigenedSamlRequests);
                AddParameter(_parameters, "SamlAuthenticationRequestIndex", samlAuthenticationRequestIndex);
                AddParameter(_parameters, "SamlAuthenticationRequestParameters", samlAuthenticationRequestParameters);
                AddParameter(_parameters, "SamlAuthenticationRequestProtocolBinding", samlAuthenticationRequestProtocolBinding);
                // Endpoints are sent as an array of the local SamlEndpoint type when the list is
                // non-null.
                AddParameter(_parameters, "SamlEndpoint", samlEndpoint == null ? null : samlEndpoint.ToArray());
                AddParameter(_parameters, "SignatureAlgorithm", signatureAlgorithm);
                AddParameter(_parameters, "SigningCertificateRevocationCheck", signingCertRevocationCheck);
                AddParameter(_parameters, "WSFedEndpoint", wSFedEndpoint);
                // The dictionary is flattened into parallel arrays so the names and values reach
                // CreateParameters in matching positions.
                List<string> _parameterNames = new List<string>();
                List<object> _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                // Add-ADFSClaimsProviderTrust runs once with every non-null parameter collected
                // above.
                PsHelper.InvokeCommand(runspace, "Add-ADFSClaimsProviderTrust", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Lists every claims provider trust, skipping results with a null BaseObject; the list is
        /// never null.
        /// </summary>
        public static List<ClaimsProviderTrust> GetClaimsProviderTrust(out String errorDescription)
        {
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _results = PsHelper.InvokeCommand(runspace, "Get-ADFSClaimsProviderTrust", null, out errorDescription);
                List<ClaimsProviderTrust> _listReturn = new List<ClaimsProviderTrust>();
                if (_results.Length > 0)
                {
                    foreach (var _item in _results)
                    {
                        if (_item.BaseObject == null)
                        {
                            continue;
                        }
                        // Each trust is copied onto a new local ClaimsProviderTrust by
                        // PropetiesMapper.
                        var _copy = new ClaimsProviderTrust();
                        PropetiesMapper.CopyPropertiesTo(_item.BaseObject, _copy);
                        _listReturn.Add(_copy);
                    }
                }
                return _listReturn;
            }
        }

        /// <summary>
        /// Returns the trust with this identifier only when the cmdlet yields exactly one result;
        /// this is the lookup the identifier-keyed Set uses to read the current state.
        /// </summary>
        public static ClaimsProviderTrust GetClaimsProviderTrustByIdentifier(String identifier, out String errorDescription)
        {
            if (identifier == null)
            {
                throw new ArgumentNullException("identifier");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _psParams = PsHelper.CreateParameters(new String[] { "Identifier" }, new object[] { identifier });
                var _results = PsHelper.InvokeCommand(runspace, "Get-ADFSClaimsProviderTrust", _psParams, out errorDescription);
                // Zero or several results both end at the final return null.
                if (_results.Length == 1)
                {
                    if (_results[0].BaseObject == null)
                    {
                        return null;
                    }
                    var _copy = new ClaimsProviderTrust();
                    PropetiesMapper.CopyPropertiesTo(_results[0].BaseObject, _copy);
                    return _copy;
                }
                return null;
            }
        }

        /// <summary>
        /// Same single-result lookup by display name; the name-keyed Set uses it to read the
        /// current state.
        /// </summary>
        public static ClaimsProviderTrust GetClaimsProviderTrustByName(String name, out String errorDescription)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _psParams = PsHelper.CreateParameters(new String[] { "Name" }, new object[] { name });
                var _results = PsHelper.InvokeCommand(runspace, "Get-ADFSClaimsProviderTrust", _psParams, out errorDescription);
                if (_results.Length == 1)
                {
                    if (_results[0].BaseObject == null)
                    {
                        return null;
                    }
                    var _copy = new ClaimsProviderTrust();
                    PropetiesMapper.CopyPropertiesTo(_results[0].BaseObject, _copy);
                    return _copy;
                }
                return null;
            }
        }

        /// <summary>
        /// Same single-result lookup, passing the certificate through -Certificate.
        /// </summary>
        public static ClaimsProviderTrust GetClaimsProviderTrustByCertificate(X509Certificate2 certificate, out String errorDescription)
        {
            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _psParams = PsHelper.CreateParameters(new String[] { "Certificate" }, new object[] { certificate });
                var _results = PsHelper.InvokeCommand(runspace, "Get-ADFSClaimsProviderTrust", _psParams, out errorDescription);
                if (_results.Length == 1)
                {
                    if (_results[0].BaseObject == null)
                    {
                        return null;
                    }
                    var _copy = new ClaimsProviderTrust();
                    PropetiesMapper.CopyPropertiesTo(_results[0].BaseObject, _copy);
                    return _copy;
                }
                return null;
            }
        }

        /// <summary>
        /// Name-keyed diff update. An empty targetName is rejected as well as null, both with
        /// ArgumentNullException; a null claimsProviderTrust fails on the first property read.
        /// </summary>
        public static void SetClaimsProviderTrust(String targetName, ClaimsProviderTrust claimsProviderTrust, out String errorDescription)
        {
            if (string.IsNullOrEmpty(targetName))
            {
                throw new ArgumentNullException("targetName");
            }
            // Enabled is not among the forwarded fields; enabling and disabling go through the
            // Enable and Disable methods.
            SetClaimsProviderTrustByTargetName(targetName, claimsProviderTrust.Identifier, claimsProviderTrust.Name, claimsProviderTrust.TokenSigningCertificates, claimsProviderTrust.AcceptanceTransformRules, claimsProviderTrust.AcceptanceTransformRulesFile, claimsProviderTrust.AllowCreate, claimsProviderTrust.AutoUpdateEnabled, claimsProviderTrust.ClaimsOffered, claimsProviderTrust.EncryptionCertificate, claimsProviderTrust.MetadataUrl, claimsProviderTrust.MonitoringEnabled, claimsProviderTrust.Notes, claimsProviderTrust.ProtocolProfile, claimsProviderTrust.RequiredNameIdFormat, claimsProviderTrust.RequiresEncryptedNameId, claimsProviderTrust.RequireSignedSamlRequests, claimsProviderTrust.SamlAuthenticationRequestIndex, claimsProviderTrust.SamlAuthenticationRequestParameters, claimsProviderTrust.SamlAuthenticationRequestProtocolBinding, claimsProviderTrust.SamlEndpoints, claimsProviderTrust.SignatureAlgorithm, claimsProviderTrust.SigningCertRevocationCheck, claimsProviderTrust.WSFedEndpoint, out errorDescription);
        }

        /// <summary>
        /// Identifier-keyed diff update. When TargetIdentifier is empty it is set to Identifier on
        /// the caller's object, so the argument is modified: TargetIdentifier "" with Identifier
        /// "urn:a" becomes "urn:a", and the trust with that identifier is updated in place.
        /// </summary>
        public static void SetClaimsProviderTrust(ClaimsProviderTrust claimsProviderTrust, out String errorDescription)
        {
            if (string.IsNullOrEmpty(claimsProviderTrust.TargetIdentifier))
            {
                claimsProviderTrust.TargetIdentifier = claimsProviderTrust.Identifier;
            }
            // The first argument is the lookup key, the second is the value the trust should end
            // up with; they differ only when the identifier itself is being changed.
            SetClaimsProviderTrust(claimsProviderTrust.TargetIdentifier, claimsProviderTrust.Identifier, claimsProviderTrust.Name, claimsProviderTrust.TokenSigningCertificates, claimsProviderTrust.AcceptanceTransformRules, claimsProviderTrust.AcceptanceTransformRulesFile, claimsProviderTrust.AllowCreate, claimsProviderTrust.AutoUpdateEnabled, claimsProviderTrust.ClaimsOffered, claimsProviderTrust.EncryptionCertificate, claimsProviderTrust.MetadataUrl, claimsProviderTrust.MonitoringEnabled, claimsProviderTrust.Notes, claimsProviderTrust.ProtocolProfile, claimsProviderTrust.RequiredNameIdFormat, claimsProviderTrust.RequiresEncryptedNameId, claimsProviderTrust.RequireSignedSamlRequests, claimsProviderTrust.SamlAuthenticationRequestIndex, claimsProviderTrust.SamlAuthenticationRequestParameters, claimsProviderTrust.SamlAuthenticationRequestProtocolBinding, claimsProviderTrust.SamlEndpoints, claimsProviderTrust.SignatureAlgorithm, claimsProviderTrust.SigningCertRevocationCheck, claimsProviderTrust.WSFedEndpoint, out errorDescription);
        }

        /// <summary>
        /// When targetCertificate is null, the trust's EncryptionCertificate is used as the key. If
        /// both are null, the full overload throws ArgumentNullException. This path reads no
        /// current state and sends every field.
        /// </summary>
        public static void SetClaimsProviderTrust(X509Certificate2 targetCertificate, ClaimsProviderTrust claimsProviderTrust, out String errorDescription)
        {
            if (targetCertificate == null)
                targetCertificate = claimsProviderTrust.EncryptionCertificate;
            SetClaimsProviderTrust(targetCertificate, claimsProviderTrust.Identifier, claimsProviderTrust.Name, claimsProviderTrust.TokenSigningCertificates, claimsProviderTrust.AcceptanceTransformRules, claimsProviderTrust.AcceptanceTransformRulesFile, claimsProviderTrust.AllowCreate, claimsProviderTrust.AutoUpdateEnabled, claimsProviderTrust.ClaimsOffered, claimsProviderTrust.EncryptionCertificate, claimsProviderTrust.MetadataUrl, claimsProviderTrust.MonitoringEnabled, claimsProviderTrust.Notes, claimsProviderTrust.ProtocolProfile, claimsProviderTrust.RequiredNameIdFormat, claimsProviderTrust.RequiresEncryptedNameId, claimsProviderTrust.RequireSignedSamlRequests, claimsProviderTrust.SamlAuthenticationRequestIndex, claimsProviderTrust.SamlAuthenticationRequestParameters, claimsProviderTrust.SamlAuthenticationRequestProtocolBinding, claimsProviderTrust.SamlEndpoints, claimsProviderTrust.SignatureAlgorithm, claimsProviderTrust.SigningCertRevocationCheck, claimsProviderTrust.WSFedEndpoint, out errorDescription);
        }

        /// <summary>
        /// Reads the trust found by targetIdentifier and sends only the fields that differ from the
        /// arguments. claimOffered and samlEndpoint must be non-null, because both are enumerated
        /// to build converted copies before any comparison is made.
        /// </summary>
        public static void SetClaimsProviderTrust(String targetIdentifier, String identifier, String name, List<X509Certificate2> tokenSigningCertificate, String acceptanceTransformRules, String acceptanceTransformRulesFile, bool allowCreate, bool autoUpdateEnabled, List<ClaimDescription> claimOffered, X509Certificate2 encryptionCertificate, Uri metadataUrl, bool monitoringEnabled, String notes, String protocolProfile, Uri requiredNameIdFormat, bool? requiresEncryptedNameId, bool? requiresSigenedSamlRequests, Int32 samlAuthenticationRequestIndex, String samlAuthenticationRequestParameters, String samlAuthenticationRequestProtocolBinding, List<SamlEndpoint> samlEndpoint, String signatureAlgorithm, String signingCertRevocationCheck, Uri wSFedEndpoint, out String errorDescription)
        {
            if (targetIdentifier == null)
            {
                throw new ArgumentNullException("targetIdentifier");
            }
            // If no single trust matches or the lookup reports an error, no Set command runs and
            // errorDescription keeps the lookup's value.
            ClaimsProviderTrust current = GetClaimsProviderTrustByIdentifier(targetIdentifier, out errorDescription);
            // Both checks are needed: current is null when no single trust matched, and
            // errorDescription is non-null when the read reported a problem.
            if ((current == null) || (errorDescription != null))
                return;
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // TargetIdentifier is always present, which is why the final check tests for more
                // than one entry.
                var _parameters = new Dictionary<string, object>() { { "TargetIdentifier", targetIdentifier } };
                // A changed but null value is still dropped by AddParameter, so fields here can
                // only be set to non-null values. The exceptions are EncryptionCertificate and
                // WSFedEndpoint, which use addNull.
                if (current.Name != name)
                {
                    AddParameter(_parameters, "Name", name);
                }
                // Changing the identifier is allowed because the trust is still found by the old
                // value in TargetIdentifier.
                if (current.Identifier != identifier)
                {
                    AddParameter(_parameters, "Identifier", identifier);
                }
                if (current.TokenSigningCertificates != tokenSigningCertificate)
                {
                    // The list is converted to an array for the cmdlet; a null list stays null and
                    // is then dropped.
                    AddParameter(_parameters, "TokenSigningCertificate", tokenSigningCertificate == null ? null : tokenSigningCertificate.ToArray());
                }
                if (current.AcceptanceTransformRules != acceptanceTransformRules)
                {
                    AddParameter(_parameters, "AcceptanceTransformRules", acceptanceTransformRules);
                }
                if (current.AcceptanceTransformRulesFile != acceptanceTransformRulesFile)
                {
                    AddParameter(_parameters, "AcceptanceTransformRulesFile", acceptanceTransformRulesFile);
                }
                if (current.AllowCreate != allowCreate)
                {
                    AddParameter(_parameters, "AllowCreate", allowCreate);
                }
                if (current.AutoUpdateEnabled != autoUpdateEnabled)
                {
                    AddParameter(_parameters, "AutoUpdateEnabled", autoUpdateEnabled);
                }
                // Set-ADFSClaimsProviderTrust needs the snap-in's own ClaimDescription type. Each
                // local description is copied into an instance made with
                // Activator.CreateInstance(type, true), where true allows a non-public
                // parameterless constructor.
                var _claimOffered = new List<object>();
                // A null claimOffered throws NullReferenceException here, before anything is sent.
                foreach (var _item in claimOffered)
                {
                    var _copy = Activator.CreateInstance(typeof(Microsoft.IdentityServer.PowerShell.Resources.ClaimDescription), true);
                    PropetiesMapper.CopyPropertiesTo(_item, _copy);
                    _claimOffered.Add(_copy);
                }
                // The converted list is built whether or not the field changed. An empty list
                // sends null, which AddParameter drops, so an empty list never clears the claims
                // offered.
                if (current.ClaimsOffered != claimOffered)
                {
                    AddParameter(_parameters, "ClaimOffered", _claimOffered.Count > 0 ? _claimOffered.ToArray() : null);
                }
                if (current.EncryptionCertificate != encryptionCertificate)
                {
                    // addNull is true, so a differing null is sent as $null: a trust that has a
                    // certificate, updated with encryptionCertificate null, gets
                    // EncryptionCertificate $null on the command.
                    AddParameter(_parameters, "EncryptionCertificate", encryptionCertificate, true);
                }
                if (current.MetadataUrl != metadataUrl)
                {
                    AddParameter(_parameters, "MetadataURL", metadataUrl);
                }
                if (current.MonitoringEnabled != monitoringEnabled)
                {
                    AddParameter(_parameters, "MonitoringEnabled", monitoringEnabled);
                }
                if (current.Notes != notes)
                {
                    // An empty notes is mapped to null and then dropped. For example, current
                    // "abc" with notes "" counts as a change, yet nothing is added, so the old
                    // notes stay.
                    AddParameter(_parameters, "Notes", string.IsNullOrEmpty(notes) ? null : notes);
                }
                if (current.ProtocolProfile != protocolProfile)
                {
                    AddParameter(_parameters, "ProtocolProfile", protocolProfile);
                }
                if (current.RequiredNameIdFormat != requiredNameIdFormat)
                {
                    AddParameter(_parameters, "RequiredNameIdFormat", requiredNameIdFormat);
                }
                // Nullable comparison treats null and false as different. Current null with new
                // false sends false, while current false with new null counts as a change but
                // sends nothing.
                if (current.RequiresEncryptedNameId != requiresEncryptedNameId)
                {
                    AddParameter(_parameters, "RequiresEncryptedNameID", requiresEncryptedNameId);
                }
                if (current.RequireSignedSamlRequests != requiresSigenedSamlRequests)
                {
                    AddParameter(_parameters, "RequireSignedSamlRequests", requiresSigenedSamlRequests);
                }
                if (current.SamlAuthenticationRequestIndex != samlAuthenticationRequestIndex)
                {
                    // Int comparison: current 1 with new 0 sends 0, so a default 0 on the input
                    // object is written to the trust.
                    AddParameter(_parameters, "SamlAuthenticationRequestIndex", samlAuthenticationRequestIndex);
                }
                if (current.SamlAuthenticationRequestParameters != samlAuthenticationRequestParameters)
                {
                    AddParameter(_parameters, "SamlAuthenticationRequestParameters", samlAuthenticationRequestParameters);
                }
                if (current.SamlAuthenticationRequestProtocolBinding != samlAuthenticationRequestProtocolBinding)
                {
                    // An empty binding is mapped to null and dropped, the same way as Notes.
                    AddParameter(_parameters, "SamlAuthenticationRequestProtocolBinding", (string.IsNullOrEmpty(samlAuthenticationRequestProtocolBinding)) ? null : samlAuthenticationRequestProtocolBinding);
                }
                var _samlEndpoints = new List<object>();
                //
                // _ [0] = protocol, [1] = location, [2] = responseLocation, [3] = binding, [4] = isDefault, [5] = index 
                //
                foreach (var _item in samlEndpoint)
                {
                    // The values are placed positionally in the constructor order listed in the
                    // comment above, so reordering this array would bind them to the wrong
                    // constructor parameters.
                    var _args = new object[]
                                    {
                                        _item.Protocol,
                                        _item.Location,
                                        _item.ResponseLocation,
                                        _item.Binding,
                                        _item.IsDefault,
                                        _item.Index
                                    };
                    // Instance, NonPublic and CreateInstance let reflection call a non-public
                    // constructor. The null binder is the default binder, which picks the
                    // constructor whose parameters accept these six values and uses the current UI
                    // culture for any conversion.
                    var _copy = Activator.CreateInstance(
                                typeof(Microsoft.IdentityServer.PowerShell.Resources.SamlEndpoint),
                  System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic
                  | System.Reflection.BindingFlags.CreateInstance,
                                null,
                                _args,
                                System.Threading.Thread.CurrentThread.CurrentUICulture);

                    // After construction, PropetiesMapper copies the remaining readable properties
                    // of the local endpoint onto the snap-in object.
                    PropetiesMapper.CopyPropertiesTo(_item, _copy);
                    _samlEndpoints.Add(_copy);
                }
                if (current.SamlEndpoints != samlEndpoint)
                {
                    // A changed but empty endpoint list sends null and is therefore dropped, as
                    // for ClaimOffered.
                    AddParameter(_parameters, "SamlEndpoint", _samlEndpoints.Count > 0 ? _samlEndpoints.ToArray() : null);
                }
                if (current.SignatureAlgorithm != signatureAlgorithm)
                {
                    AddParameter(_parameters, "SignatureAlgorithm", signatureAlgorithm);
                }
                if (current.SigningCertificateRevocationCheck != signingCertRevocationCheck)
                {
                    AddParameter(_parameters, "SigningCertificateRevocationCheck", signingCertRevocationCheck);
                }
                if (current.WSFedEndpoint != wSFedEndpoint)
                {
                    // addNull is true, so a differing null WSFedEndpoint is sent as $null and
                    // clears the endpoint.
                    AddParameter(_parameters, "WSFedEndpoint", wSFedEndpoint,true);

                }
                // More than one entry means at least one change beyond TargetIdentifier. With no
                // change, no Set command runs and errorDescription keeps the value from the read.
                if (_parameters.Count > 1)
                {
                    var _parameterNames = new List<string>();
                    var _parameterValues = new List<object>();
                    foreach (var _item in _parameters.Keys)
                    {
                        _parameterNames.Add(_item);
                        _parameterValues.Add(_parameters[_item]);
                    }
                    var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                    // Runs the update with only the changed parameters.
                    PsHelper.InvokeCommand(runspace, "Set-ADFSClaimsProviderTrust", _psParams, out errorDescription);
                }
            }
        }

        /// <summary>
        /// Same diff update as the identifier-keyed overload, but the trust is read with
        /// GetClaimsProviderTrustByName and targeted with TargetName. claimOffered and samlEndpoint
        /// must be non-null for the same reason.
        /// </summary>
        public static void SetClaimsProviderTrustByTargetName(
            string targetName,
            String identifier,
            String name,
            List<X509Certificate2> tokenSigningCertificate,
            String acceptanceTransformRules,
            String acceptanceTransformRulesFile,
            bool allowCreate,
            bool autoUpdateEnabled,
            List<ClaimDescription> claimOffered,
            X509Certificate2 encryptionCertificate,
            Uri metadataUrl,
            bool monitoringEnabled,
            String notes,
            String protocolProfile,
            Uri requiredNameIdFormat,
            bool? requiresEncryptedNameId,
            bool? requiresSigenedSamlRequests,
            Int32 samlAuthenticationRequestIndex,
            String samlAuthenticationRequestParameters,
            String samlAuthenticationRequestProtocolBinding,
            List<SamlEndpoint> samlEndpoint,
            String signatureAlgorithm,
            String signingCertRevocationCheck,
            Uri wSFedEndpoint, out String errorDescription)
        {
            if (targetName == null)
            {
                throw new ArgumentNullException("targetName");
            }
            // A name that matches no single trust, or a lookup error, runs no Set command and
            // errorDescription keeps the lookup's value.
            ClaimsProviderTrust current = GetClaimsProviderTrustByName(targetName, out errorDescription);
            if ((current == null) || (errorDescription != null))
                return;
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // TargetName is always present, so the count starts at one.
                var _parameters = new Dictionary<string, object>() { { "TargetName", targetName } };
                if (current.Name != name)
                {
                    // A null new name is dropped even when it differs, so the display name cannot
                    // be cleared.
                    AddParameter(_parameters, "Name", name);
                }
                if (current.Identifier != identifier)
                {
                    // The identifier can be changed here because the trust is found by name.
                    AddParameter(_parameters, "Identifier", identifier);
                }
                if (current.TokenSigningCertificates != tokenSigningCertificate)
                {
                    AddParameter(_parameters, "TokenSigningCertificate", tokenSigningCertificate == null ? null : tokenSigningCertificate.ToArray());
                }
                if (current.AcceptanceTransformRules != acceptanceTransformRules)
                {
                    AddParameter(_parameters, "AcceptanceTransformRules", acceptanceTransformRules);
                }
                if (current.AcceptanceTransformRulesFile != acceptanceTransformRulesFile)
                {
                    AddParameter(_parameters, "AcceptanceTransformRulesFile", acceptanceTransformRulesFile);
                }
                if (current.AllowCreate != allowCreate)
                {
                    AddParameter(_parameters, "AllowCreate", allowCreate);
                }
                if (current.AutoUpdateEnabled != autoUpdateEnabled)
                {
                    AddParameter(_parameters, "AutoUpdateEnabled", autoUpdateEnabled);
                }
                // Local ClaimDescription objects are copied into snap-in ClaimDescription
                // instances made through their non-public parameterless constructor.
                var _claimOffered = new List<object>();
                // A null claimOffered throws NullReferenceException here.
                foreach (var _item in claimOffered)
                {
                    var _copy = Activator.CreateInstance(typeof(Microsoft.IdentityServer.PowerShell.Resources.ClaimDescription), true);
                    PropetiesMapper.CopyPropertiesTo(_item, _copy);
                    _claimOffered.Add(_copy);
                }
                if (current.ClaimsOffered != claimOffered)
                {
                    // An empty converted list sends null, which is dropped.
                    AddParameter(_parameters, "ClaimOffered", _claimOffered.Count > 0 ? _claimOffered.ToArray() : null);
                }
                if (current.EncryptionCertificate != encryptionCertificate)
                {
                    // addNull lets a differing null clear the encryption certificate.
                    AddParameter(_parameters, "EncryptionCertificate", encryptionCertificate, true);
                }
                if (current.MetadataUrl != metadataUrl)
                {
                    AddParameter(_parameters, "MetadataURL", metadataUrl);
                }
                if (current.MonitoringEnabled != monitoringEnabled)
                {
                    AddParameter(_parameters, "MonitoringEnabled", monitoringEnabled);
                }
                if (current.Notes != notes)
                {
                    // "" becomes null and is dropped, so notes cannot be cleared through this
                    // path.
                    AddParameter(_parameters, "Notes", string.IsNullOrEmpty(notes) ? null : notes);
                }
                if (current.ProtocolProfile != protocolProfile)
                {
                    AddParameter(_parameters, "ProtocolProfile", protocolProfile);
                }
                if (current.RequiredNameIdFormat != requiredNameIdFormat)
                {
                    AddParameter(_parameters, "RequiredNameIdFormat", requiredNameIdFormat);
                }
                if (current.RequiresEncryptedNameId != requiresEncryptedNameId)
                {
                    // A null RequiresEncryptedNameId is dropped even when it differs from the
                    // current value.
                    AddParameter(_parameters, "RequiresEncryptedNameID", requiresEncryptedNameId);
                }
                if (current.RequireSignedSamlRequests != requiresSigenedSamlRequests)
                {
                    AddParameter(_parameters, "RequireSignedSamlRequests", requiresSigenedSamlRequests);
                }
                if (current.SamlAuthenticationRequestIndex != samlAuthenticationRequestIndex)
                {
                    AddParameter(_parameters, "SamlAuthenticationRequestIndex", samlAuthenticationRequestIndex);
                }
                if (current.SamlAuthenticationRequestParameters != samlAuthenticationRequestParameters)
                {
                    AddParameter(_parameters, "SamlAuthenticationRequestParameters", samlAuthenticationRequestParameters);
                }
                if (current.SamlAuthenticationRequestProtocolBinding != samlAuthenticationRequestProtocolBinding)
                {
                    // An empty binding is treated as null and left off.
                    AddParameter(_parameters, "SamlAuthenticationRequestProtocolBinding", (string.IsNullOrEmpty(samlAuthenticationRequestProtocolBinding)) ? null : samlAuthenticationRequestProtocolBinding);
                }
                // Collects snap-in SamlEndpoint objects built from the local endpoints, in the
                // same order.
                var _samlEndpoints = new List<object>();
                //
                // _ [0] = protocol, [1] = location, [2] = responseLocation, [3] = binding, [4] = isDefault, [5] = index 
                //
                foreach (var _item in samlEndpoint)
                {
                    // Positional constructor arguments in the order given by the comment above.
                    var _args = new object[]
                                    {
                                        _item.Protocol,
                                        _item.Location,
                                        _item.ResponseLocation,
                                        _item.Binding,
                                        _item.IsDefault,
                                        _item.Index
                                    };
                    // Non-public constructor call through reflection; the default binder matches
                    // the six values to a constructor and converts them with the UI culture.
                    var _copy = Activator.CreateInstance(
                                typeof(Microsoft.IdentityServer.PowerShell.Resources.SamlEndpoint),
                  System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic
                  | System.Reflection.BindingFlags.CreateInstance,
                                null,
                                _args,
                                System.Threading.Thread.CurrentThread.CurrentUICulture);

                    // Copies any remaining properties after construction.
                    PropetiesMapper.CopyPropertiesTo(_item, _copy);
                    _samlEndpoints.Add(_copy);
                }
                if (current.SamlEndpoints != samlEndpoint)
                {
                    // Empty endpoint lists send null and are dropped.
                    AddParameter(_parameters, "SamlEndpoint", _samlEndpoints.Count > 0 ? _samlEndpoints.ToArray() : null);
                }
                if (current.SignatureAlgorithm != signatureAlgorithm)
                {
                    AddParameter(_parameters, "SignatureAlgorithm", signatureAlgorithm);
                }
                if (current.SigningCertificateRevocationCheck != signingCertRevocationCheck)
                {
                    AddParameter(_parameters, "SigningCertificateRevocationCheck", signingCertRevocationCheck);
                }
                if (current.WSFedEndpoint != wSFedEndpoint)
                {
                    // Explicit null so a cleared WSFedEndpoint reaches the cmdlet as $null.
                    AddParameter(_parameters, "WSFedEndpoint", wSFedEndpoint, true);

                }
                // Only TargetName in the dictionary means nothing changed, and no command runs.
                if (_parameters.Count > 1)
                {
                    var _parameterNames = new List<string>();
                    var _parameterValues = new List<object>();
                    foreach (var _item in _parameters.Keys)
                    {
                        _parameterNames.Add(_item);
                        _parameterValues.Add(_parameters[_item]);
                    }
                    var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                    // Sends only the changed fields to Set-ADFSClaimsProviderTrust.
                    PsHelper.InvokeCommand(runspace, "Set-ADFSClaimsProviderTrust", _psParams, out errorDescription);
                }
            }
        }


        /// <summary>
        /// Certificate-keyed update that reads no current state and sends every non-null field.
        /// EncryptionCertificate and WSFedEndpoint are always included, as $null when null, so
        /// calling with either null clears it on the trust.
        /// </summary>
        public static void SetClaimsProviderTrust(
            X509Certificate2 targetCertificate,
            String identifier,
            String name,
            List<X509Certificate2> tokenSigningCertificate,
            String acceptanceTransformRules,
            String acceptanceTransformRulesFile,
            bool allowCreate,
            bool autoUpdateEnabled,
            List<ClaimDescription> claimOffered,
            X509Certificate2 encryptionCertificate,
            Uri metadataUrl,
            bool monitoringEnabled,
            String notes,
            String protocolProfile,
            Uri requiredNameIdFormat,
            bool? requiresEncryptedNameId,
            bool? requiresSigenedSamlRequests,
            Int32 samlAuthenticationRequestIndex,
            String samlAuthenticationRequestParameters,
            String samlAuthenticationRequestProtocolBinding,
            List<SamlEndpoint> samlEndpoint,
            String signatureAlgorithm,
            String signingCertRevocationCheck,
            Uri wSFedEndpoint, out String errorDescription)
        {
            if (targetCertificate == null)
            {
                throw new ArgumentNullException("targetCertificate");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // TargetCertificate picks the trust; every parameter added after it is the new
                // value.
                var _parameters = new Dictionary<string, object>() { { "TargetCertificate", targetCertificate } };
                AddParameter(_parameters, "Name", name);
                AddParameter(_parameters, "Identifier", identifier);
                AddParameter(_parameters, "TokenSigningCertificate", tokenSigningCertificate == null ? null : tokenSigningCertificate.ToArray());
                AddParameter(_parameters, "AcceptanceTransformRules", acceptanceTransformRules);
                AddParameter(_parameters, "AcceptanceTransformRulesFile", acceptanceTransformRulesFile);
                // Value-type fields are always sent, so false and 0 overwrite whatever the trust
                // has.
                AddParameter(_parameters, "AllowCreate", allowCreate);
                AddParameter(_parameters, "AutoUpdateEnabled", autoUpdateEnabled);
                var _claimOffered = new List<object>();
                // A null claimOffered throws NullReferenceException here.
                foreach (var _item in claimOffered)
                {
                    var _copy = Activator.CreateInstance(typeof(Microsoft.IdentityServer.PowerShell.Resources.ClaimDescription), true);
                    PropetiesMapper.CopyPropertiesTo(_item, _copy);
                    _claimOffered.Add(_copy);
                }
                // An empty claims list sends null, which is dropped.
                AddParameter(_parameters, "ClaimOffered", _claimOffered.Count > 0 ? _claimOffered.ToArray() : null);
                // Always included, even when null.
                AddParameter(_parameters, "EncryptionCertificate", encryptionCertificate, true);
                AddParameter(_parameters, "MetadataURL", metadataUrl);
                AddParameter(_parameters, "MonitoringEnabled", monitoringEnabled);
                // Notes go as given, so "" is sent, unlike the diff overloads, which turn "" into
                // null.
                AddParameter(_parameters, "Notes", notes);
                AddParameter(_parameters, "ProtocolProfile", protocolProfile);
                AddParameter(_parameters, "RequiredNameIdFormat", requiredNameIdFormat);
                AddParameter(_parameters, "RequiresEncryptedNameID", requiresEncryptedNameId);
                AddParameter(_parameters, "RequireSignedSamlRequests", requiresSigenedSamlRequests);
                AddParameter(_parameters, "SamlAuthenticationRequestIndex", samlAuthenticationRequestIndex);
                AddParameter(_parameters, "SamlAuthenticationRequestParameters", samlAuthenticationRequestParameters);
                // The binding also goes as given, empty string included.
                AddParameter(_parameters, "SamlAuthenticationRequestProtocolBinding", samlAuthenticationRequestProtocolBinding);
                var _samlEndpoints = new List<object>();
                //
                // _ [0] = protocol, [1] = location, [2] = responseLocation, [3] = binding, [4] = isDefault, [5] = index 
                //
                foreach (var _item in samlEndpoint)
                {
                    var _args = new object[]
                                    {
                                        _item.Protocol,
                                        _item.Location,
                                        _item.ResponseLocation,
                                        _item.Binding,
                                        _item.IsDefault,
                                        _item.Index
                                    };
                    // Same reflective construction of the snap-in SamlEndpoint from the six values
                    // collected above.
                    var _copy = Activator.CreateInstance(
                                typeof(Microsoft.IdentityServer.PowerShell.Resources.SamlEndpoint),
                  System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic
                  | System.Reflection.BindingFlags.CreateInstance,
                                null,
                                _args,
                                System.Threading.Thread.CurrentThread.CurrentUICulture);

                    PropetiesMapper.CopyPropertiesTo(_item, _copy);
                    _samlEndpoints.Add(_copy);
                }
                // Empty endpoint list sends null and is dropped.
                AddParameter(_parameters, "SamlEndpoint", _samlEndpoints.Count > 0 ? _samlEndpoints.ToArray() : null);
                AddParameter(_parameters, "SignatureAlgorithm", signatureAlgorithm);
                AddParameter(_parameters, "SigningCertificateRevocationCheck", signingCertRevocationCheck);
                // Always included, even when null.
                AddParameter(_parameters, "WSFedEndpoint", wSFedEndpoint, true);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                // Runs the full update in one command.
                PsHelper.InvokeCommand(runspace, "Set-ADFSClaimsProviderTrust", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Remove-ADFSClaimsProviderTrust
        /// </summary>
        public static void RemoveClaimsProviderTrust(ClaimsProviderTrust claimsProviderTrust, out String errorDescription)
        {
            // Removes by Identifier. A trust with a null Identifier makes the overload throw
            // ArgumentException; a null claimsProviderTrust fails on the property read.
            RemoveClaimsProviderTrustByTargetIdentifier(claimsProviderTrust.Identifier, out errorDescription);
        }

        /// <summary>
        /// Remove-ADFSClaimsProviderTrust
        /// </summary>
        public static void RemoveClaimsProviderTrustByTargetName(String targetName, out String errorDescription)
        {
            // Removes the trust with this display name.
            if (targetName == null)
            {
                throw new ArgumentNullException("targetName");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetName", targetName);
                var _parameterNames = new List<string>();
                // Values are typed string because TargetName is the only value stored.
                var _parameterValues = new List<string>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add((string)_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Remove-ADFSClaimsProviderTrust", _psParams, out errorDescription);
            }
        }
        /// <summary>
        /// Remove-ADFSClaimsProviderTrust
        /// </summary>
        public static void RemoveClaimsProviderTrustByTargetIdentifier(String targetIdentifier, out String errorDescription)
        {
            // Removes by identifier; a null identifier is rejected with ArgumentException, not
            // ArgumentNullException.
            if (targetIdentifier == null)
            {
                throw new ArgumentException("targetIdentifier");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetIdentifier", targetIdentifier);
                var _parameterNames = new List<string>();
                // The cast below relies on the only stored value being the identifier string.
                var _parameterValues = new List<string>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add((string)_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Remove-ADFSClaimsProviderTrust", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Remove-ADFSClaimsProviderTrust
        /// </summary>
        public static void RemoveClaimsProviderTrustByTargetCertificate(X509Certificate2 targetCertificate, out String errorDescription)
        {
            // Removes the trust matching the certificate.
            if (targetCertificate == null)
            {
                throw new ArgumentException("targetCertificate");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetCertificate", targetCertificate);
                var _parameterNames = new List<string>();
                // Object-typed values, because the certificate is not a string.
                var _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Remove-ADFSClaimsProviderTrust", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Disable-ADFSClaimsProviderTrust - current command
        /// 
        /// The Disable-AdfsClaimsProviderTrust cmdlet disables a claims provider. When a claims provider is disabled, the federation service cannot receive claims from that claims provider.
        /// 
        /// Disable-ADFSClaimsProviderTrust -TargetName <string> [<CommonParameters>]
        /// Disable-ADFSClaimsProviderTrust -TargetIdentifier <string> [<CommonParameters>]
        /// Disable-ADFSClaimsProviderTrust -TargetCertificate <X509Certificate2> [<CommonParameters>]
        /// 
        /// TargetCertificate
        /// The X.509 certificate of the claims provider to disable. The encryption certificate is used for matching.
        /// 
        /// TargetIdentifier
        /// The claims provider identifier.
        /// 
        /// TargetName
        /// The claims provider display name.
        /// 
        /// Example 1: Disable the claims provider with the specified claims provider display name
        /// PS C:\> Disable-AdfsClaimsProviderTrust -TargetName "Trey's Research"
        /// 
        /// Example 2: Disable the claims provider with the specified claims provider identifier
        /// PS C:\> Disable-AdfsClaimsProviderTrust -TargetIdentifier http://treyresearch/adfs/services/trust
        /// 
        /// Example 3: Disable the claims provider with the specified encryption certificate
        /// PS C:\> Disable-AdfsClaimsProviderTrust -TargetCertificate $EncryptingCertificate
        /// 
        /// </summary>
        public static void DisableClaimsProviderTrust(ClaimsProviderTrust claimsProviderTrust, out String errorDescription)
        {
            // Prefers the identifier; a null or empty Identifier falls back to Name. If Name is
            // also null, the name overload throws ArgumentNullException.
            if (claimsProviderTrust == null)
            {
                throw new ArgumentNullException("claimsProviderTrust");
            }
            if (!string.IsNullOrEmpty(claimsProviderTrust.Identifier))
            {
                DisableClaimsProviderTrustByTargetIdentifier(claimsProviderTrust.Identifier, out errorDescription);
            }
            else
            {
                DisableClaimsProviderTrustByTargetName(claimsProviderTrust.Name, out errorDescription);
            }
        }

        /// <summary>
        /// Disable-ADFSClaimsProviderTrust
        /// </summary>
        public static void DisableClaimsProviderTrustByTargetName(String targetName, out String errorDescription)
        {
            // Disables the trust with this display name.
            if (targetName == null)
            {
                throw new ArgumentNullException("targetName");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetName", targetName);
                var _parameterNames = new List<string>();
                // String-typed values, since only TargetName is stored.
                var _parameterValues = new List<string>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add((string)_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Disable-ADFSClaimsProviderTrust", _psParams, out errorDescription);
            }
        }
        /// <summary>
        /// Disable-ADFSClaimsProviderTrust
        /// </summary>
        public static void DisableClaimsProviderTrustByTargetIdentifier(String targetIdentifier, out String errorDescription)
        {
            // Disables by identifier; null is rejected with ArgumentException.
            if (targetIdentifier == null)
            {
                throw new ArgumentException("targetIdentifier");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetIdentifier", targetIdentifier);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<string>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add((string)_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Disable-ADFSClaimsProviderTrust", _psParams, out errorDescription);
            }
        }
        /// <summary>
        /// Disable-ADFSClaimsProviderTrust
        /// </summary>
        public static void DisableClaimsProviderTrustByTargetCertificate(X509Certificate2 targetCertificate, out String errorDescription)
        {
            // Disables the trust matching the certificate.
            if (targetCertificate == null)
            {
                throw new ArgumentException("targetCertificate");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetCertificate", targetCertificate);
                var _parameterNames = new List<string>();
                // Object-typed values, because a certificate is stored.
                var _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Disable-ADFSClaimsProviderTrust", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Enable-ADFSClaimsProviderTrust - current command
        /// 
        /// The Enable-AdfsClaimsProviderTrust cmdlet enables a federated partner that can provide claims. When a claims provider is enabled, the federation service receives claims from the claims provider.
        /// 
        /// Enable-ADFSClaimsProviderTrust -TargetName <string> [<CommonParameters>]
        /// Enable-ADFSClaimsProviderTrust -TargetIdentifier <string> [<CommonParameters>]
        /// Enable-ADFSClaimsProviderTrust -TargetCertificate <X509Certificate2> [<CommonParameters>]
        /// 
        /// TargetCertificate
        /// The X.509 certificate of the claims provider to enable. The encryption certificate is used for matching.
        /// 
        /// TargetIdentifier
        /// The claims provider identifier.
        /// 
        /// TargetName
        /// The claims provider display name.
        /// 
        /// Example 1: Enable the claims provider with the specified claims provider display name
        /// PS C:\> Enable-AdfsClaimsProviderTrust -TargetName "Trey's Research"
        /// 
        /// Example 2: Enable the claims provider with the specified claims provider identifier
        /// PS C:\> Enable-AdfsClaimsProviderTrust -TargetIdentifier http://treyresearch/adfs/services/trust
        /// 
        /// Example 3: Enable the claims provider with the specified encryption certificate
        /// PS C:\> Enable-AdfsClaimsProviderTrust -TargetCertificate $EncryptingCertificate
        /// </summary>
        public static void EnableClaimsProviderTrust(ClaimsProviderTrust claimsProviderTrust, out String errorDescription)
        {
            // Same identifier-first choice as the disable method; here a null trust is rejected
            // with ArgumentException.
            if (claimsProviderTrust == null)
            {
                throw new ArgumentException("claimsProviderTrust");
            }
            if (!string.IsNullOrEmpty(claimsProviderTrust.Identifier))
            {
                EnableClaimsProviderTrustByTargetIdentifier(claimsProviderTrust.Identifier, out errorDescription);
            }
            else
            {
                EnableClaimsProviderTrustByTargetName(claimsProviderTrust.Name, out errorDescription);
            }
        }

        /// <summary>
        /// Enable-ADFSClaimsProviderTrust
        /// </summary>
        public static void EnableClaimsProviderTrustByTargetName(String targetName, out String errorDescription)
        {
            // Enables the trust with this display name.
            if (targetName == null)
            {
                throw new ArgumentNullException("targetName");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetName", targetName);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<string>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add((string)_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Enable-ADFSClaimsProviderTrust", _psParams, out errorDescription);
            }
        }
        /// <summary>
        /// Enable-ADFSClaimsProviderTrust
        /// </summary>
        public static void EnableClaimsProviderTrustByTargetIdentifier(String targetIdentifier, out String errorDescription)
        {
            // Enables by identifier; the value list is object-typed, so no cast is needed.
            if (targetIdentifier == null)
            {
                throw new ArgumentException("targetIdentifier");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetIdentifier", targetIdentifier);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Enable-ADFSClaimsProviderTrust", _psParams, out errorDescription);
            }
        }
        /// <summary>
        /// Enable-ADFSClaimsProviderTrust
        /// </summary>
        public static void EnableClaimsProviderTrustByTargetCertificate(X509Certificate2 targetCertificate, out String errorDescription)
        {
            // Enables the trust matching the certificate.
            if (targetCertificate == null)
            {
                throw new ArgumentException("targetCertificate");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetCertificate", targetCertificate);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Enable-ADFSClaimsProviderTrust", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Update-ADFSClaimsProviderTrust - current command
        /// 
        /// The Update-AdfsClaimsProviderTrust cmdlet polls the metadata URL of the claims provider and synchronizes the local configuration and settings with the claims provider.
        /// 
        /// Update-ADFSClaimsProviderTrust -TargetName <string> [<CommonParameters>]
        /// Update-ADFSClaimsProviderTrust -TargetIdentifier <string> [<CommonParameters>]
        /// Update-ADFSClaimsProviderTrust -TargetCertificate <X509Certificate2> [<CommonParameters>]
        /// 
        /// TargetCertificate
        /// The X.509 certificate of the claims provider to update. The encryption certificate is used for matching.
        /// 
        /// TargetIdentifier
        /// The claims provider identifier.
        /// 
        /// TargetName
        /// The claims provider display name.
        /// 
        /// Example 1: Update the claims provider with the specified display name
        /// PS C:\> Update-AdfsClaimsProviderTrust -TargetName "Trey's Research"
        /// 
        /// Example 2: Update the claims provider with the specified claims provider identifier
        /// PS C:\> Update-AdfsClaimsProviderTrust -TargetIdentifier http://treyresearch/adfs/services/trust
        /// 
        /// Example 3: Update the claims provider with the specified encryption certificate
        /// PS C:\> Update-AdfsClaimsProviderTrust -TargetCertificate $EncryptingCertificate
        /// </summary>
        public static void UpdateClaimsProviderTrust(ClaimsProviderTrust claimsProviderTrust, out String errorDescription)
        {
            // Identifier-first choice, falling back to Name when Identifier is null or empty.
            if (claimsProviderTrust == null)
            {
                throw new ArgumentException("claimsProviderTrust");
            }
            if (!string.IsNullOrEmpty(claimsProviderTrust.Identifier))
            {
                UpdateClaimsProviderTrustByTargetIdentifier(claimsProviderTrust.Identifier, out errorDescription);
            }
            else
            {
                UpdateClaimsProviderTrustByTargetName(claimsProviderTrust.Name, out errorDescription);
            }
        }

        /// <summary>
        /// Update-ADFSClaimsProviderTrust
        /// </summary>
        public static void UpdateClaimsProviderTrustByTargetName(String targetName, out String errorDescription)
        {
            // Runs Update-ADFSClaimsProviderTrust for the trust with this display name.
            if (targetName == null)
            {
                throw new ArgumentNullException("targetName");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetName", targetName);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Update-ADFSClaimsProviderTrust", _psParams, out errorDescription);
            }
        }
        /// <summary>
        /// Update-ADFSClaimsProviderTrust
        /// </summary>
        public static void UpdateClaimsProviderTrustByTargetIdentifier(String targetIdentifier, out String errorDescription)
        {
            // Runs the update for the trust with this identifier; null is rejected with
            // ArgumentException.
            if (targetIdentifier == null)
            {
                throw new ArgumentException("targetIdentifier");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetIdentifier", targetIdentifier);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Update-ADFSClaimsProviderTrust", _psParams, out errorDescription);
            }
        }
        /// <summary>
        /// Update-ADFSClaimsProviderTrust
        /// </summary>
        public static void UpdateClaimsProviderTrustByTargetCertificate(X509Certificate2 targetCertificate, out String errorDescription)
        {
            // Runs the update for the trust matching the certificate.
            if (targetCertificate == null)
            {
                throw new ArgumentException("targetCertificate");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetCertificate", targetCertificate);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Update-ADFSClaimsProviderTrust", _psParams, out errorDescription);
            }
        }
        #endregion ClaimsProviderTrust

        #region RelyingPartyTrust
        /// <summary>
        /// Add-ADFSRelyingPartyTrust &lt;CommonParameters&gt;- Microsoft.AD.AdfsConfiguration.snapin.dll 
        /// 
        /// Add-ADFSRelyingPartyTrust -Name <String> [-AutoUpdateEnabled <Boolean>] [-ClaimsProviderName <Collection`1>] [-DelegationAuthorizationRules <String>] [-Enabled <Boolean>] [-EncryptClaims <Boolean>] [-EncryptionCertificate <X509Certificate2>] [-EncryptionCertificateRevocationCheck <String>] [-Identifier <Collection`1>] [-ImpersonationAuthorizationRules <String>] [-ImpersonationAuthorizationRulesFile <String>] [-IssuanceAuthorizationRules <String>] [-IssuanceAuthorizationRulesFile <String>] [-IssuanceTransformRules <String>] [-IssuanceTransformRulesFile <String>] [-MetadataURL <Uri>] [-MonitoringEnabled <Boolean>] [-NotBeforeSkew <Int32>] [-Notes <String>] [-ProtocolProfile <String>] [-RequestSigningCertificate <Collection`1>] [-RequiresEncryptedNameID <Nullable`1>] [-RequireSignedSamlRequests <Nullable`1>] [-SamlEndpoint <SamlEndpoint[]>] [-SamlResponseSignature <String>] [-SignatureAlgorithm <String>] [-SigningCertificateRevocationCheck <String>] [-TokenLifetime <Int32>] [-WSFedEndpoint <Uri>] 
        /// Add-ADFSRelyingPartyTrust -Name <String> [-Identifier <Collection`1>] [-AutoUpdateEnabled <Boolean>] [-ClaimsProviderName <Collection`1>] [-DelegationAuthorizationRules <String>] [-DelegationAuthorizationRulesFile <String>] [-Enabled <Boolean>] [-MetadataURL <Uri>] [-MonitoringEnabled <Boolean>] [-Notes <String>] [-RequireSignedSamlRequests <Boolean>] [-SamlResponseSignature <String>] [-SignatureAlgorithm <String>] [-TokenLifetime <Int32>] [-IssuanceTransformRules <String>] [-IssuanceTransformRulesFile <String>] [-IssuanceAuthorizationRules <String>] [-IssuanceAuthorizationRulesFile <String>] 
        /// 
        /// The Add-AdfsRelyingPartyTrust cmdlet adds a trust with a relying party. When this trust is added, the local federation service accepts incoming request tokens from the relying party and issues tokens for the relying party.
        /// </summary>
        public static void AddRelyingPartyTrust(RelyingPartyTrust relyingPartyTrust, out string errorDescription)
        {
            // Forwards every field of the trust to the full Add overload. A null relyingPartyTrust
            // fails on the first property read, and a null Identifier array throws
            // ArgumentException there.
            AddRelyingPartyTrust(
                relyingPartyTrust.Identifier,
                relyingPartyTrust.Name,
                relyingPartyTrust.AutoUpdateEnabled,
                relyingPartyTrust.DelegationAuthorizationRules,
                relyingPartyTrust.Enabled,
                relyingPartyTrust.EncryptClaims,
                relyingPartyTrust.EncryptionCertificate,
                relyingPartyTrust.EncryptionCertificateRevocationCheck,
                relyingPartyTrust.ImpersonationAuthorizationRules,
                relyingPartyTrust.ImpersonationAuthorizationRulesFile,
                relyingPartyTrust.IssuanceAuthorizationRules,
                relyingPartyTrust.IssuanceAuthorizationRulesFile,
                relyingPartyTrust.IssuanceTransformRules,
                relyingPartyTrust.IssuanceTransformRulesFile,
                relyingPartyTrust.MonitoringEnabled,
                relyingPartyTrust.NotBeforeSkew,
                relyingPartyTrust.Notes,
                relyingPartyTrust.ProtocolProfile,
                relyingPartyTrust.RequestSigningCertificate,
                relyingPartyTrust.RequiresEncryptedNameId,
                relyingPartyTrust.RequireSignedSamlRequests,
                relyingPartyTrust.SamlEndpoints,
                relyingPartyTrust.SamlResponseSignature,
                relyingPartyTrust.SignatureAlgorithm,
                relyingPartyTrust.SigningCertificateRevocationCheck,
                relyingPartyTrust.TokenLifetime,
                relyingPartyTrust.WSFedEndpoint,
                relyingPartyTrust.MetadataUrl,
                out errorDescription);
        }

        /// <summary>
        /// Add-ADFSRelyingPartyTrust - current command
        /// 
        /// The Add-AdfsRelyingPartyTrust cmdlet adds a trust with a relying party. When this trust is added, the local federation service accepts incoming request tokens from the relying party and issues tokens for the relying party.
        /// 
        /// Add-ADFSRelyingPartyTrust -Name <String> [-AutoUpdateEnabled <Boolean>] [-ClaimsProviderName <Collection`1>] [-DelegationAuthorizationRules <String>] [-Enabled <Boolean>] [-EncryptClaims <Boolean>] [-EncryptionCertificate <X509Certificate2>] [-EncryptionCertificateRevocationCheck <String>] [-Identifier <Collection`1>] [-ImpersonationAuthorizationRules <String>] [-ImpersonationAuthorizationRulesFile <String>] [-IssuanceAuthorizationRules <String>] [-IssuanceAuthorizationRulesFile <String>] [-IssuanceTransformRules <String>] [-IssuanceTransformRulesFile <String>] [-MetadataURL <Uri>] [-MonitoringEnabled <Boolean>] [-NotBeforeSkew <Int32>] [-Notes <String>] [-ProtocolProfile <String>] [-RequestSigningCertificate <Collection`1>] [-RequiresEncryptedNameID <Nullable`1>] [-RequireSignedSamlRequests <Nullable`1>] [-SamlEndpoint <SamlEndpoint[]>] [-SamlResponseSignature <String>] [-SignatureAlgorithm <String>] [-SigningCertificateRevocationCheck <String>] [-TokenLifetime <Int32>] [-WSFedEndpoint <Uri>] [<CommonParameters>]
        /// Add-ADFSRelyingPartyTrust -Name <String> [-Identifier <Collection`1>] [-AutoUpdateEnabled <Boolean>] [-ClaimsProviderName <Collection`1>] [-DelegationAuthorizationRules <String>] [-DelegationAuthorizationRulesFile <String>] [-Enabled <Boolean>] [-MetadataURL <Uri>] [-MonitoringEnabled <Boolean>] [-Notes <String>] [-RequireSignedSamlRequests <Boolean>] [-SamlResponseSignature <String>] [-SignatureAlgorithm <String>] [-TokenLifetime <Int32>] [-IssuanceTransformRules <String>] [-IssuanceTransformRulesFile <String>] [-IssuanceAuthorizationRules <String>] [-IssuanceAuthorizationRulesFile <String>] [<CommonParameters>]
        /// </summary>
        public static void AddRelyingPartyTrust(
            string[] identifier,
            string name,
            Boolean autoUpdateEnabled,
            string delegationAuthorizationRules,
            Boolean enabled,
            Boolean encryptClaims,
            X509Certificate2 encryptionCertificate,
            string encryptionCertificateRevocationCheck,
            string impersonationAuthorizationRules,
            string impersonationAuthorizationRulesFile,
            string issuanceAuthorizationRules,
            string issuanceAuthorizationRulesFile,
            string issuanceTransformRules,
            string issuanceTransformRulesFile,
            bool monitoringEnabled,
            Int32 notBeforeSkew,
            string notes,
            string protocolProfile,
            List<X509Certificate2> requestSigningCertificate,
            Nullable<bool> requiresEncryptedNameId,
            Nullable<bool> requireSignedSamlRequests,
            List<SamlEndpoint> samlEndpoint,
            string samlResponseSignature,
            string signatureAlgorithm,
            string signingCertificateRevocationCheck,
            Int32 tokenLifetime,
            Uri wSFedEndpoint,
            Uri metadataUrl,
            out String errorDescription
            )
        {
            // Both the identifier array and the name are required before a runspace is opened.
            if (identifier == null)
            {
                throw new ArgumentException("identifier");
            }
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // Name is put in by the initializer, so it is the only parameter added without
                // going through AddParameter.
                var _parameters = new Dictionary<string, object>() { { "Name", name } };
                // The string[] is sent unchanged; an empty array is still non-null and is sent.
                AddParameter(_parameters, "Identifier", identifier);
                AddParameter(_parameters, "MetadataURL", metadataUrl);
                // bool values are always sent, false included, because a boxed value type is never
                // null.
                AddParameter(_parameters, "AutoUpdateEnabled", autoUpdateEnabled);
                AddParameter(_parameters, "DelegationAuthorizationRules", delegationAuthorizationRules);
                AddParameter(_parameters, "Enabled", enabled);
                AddParameter(_parameters, "EncryptClaims", encryptClaims);
                AddParameter(_parameters, "EncryptionCertificate", encryptionCertificate);
                AddParameter(_parameters, "EncryptionCertificateRevocationCheck", encryptionCertificateRevocationCheck);
                AddParameter(_parameters, "ImpersonationAuthorizationRules", impersonationAuthorizationRules);
                AddParameter(_parameters, "ImpersonationAuthorizationRulesFile", impersonationAuthorizationRulesFile);
                AddParameter(_parameters, "IssuanceAuthorizationRules", issuanceAuthorizationRules);
                AddParameter(_parameters, "IssuanceAuthorizationRulesFile", issuanceAuthorizationRulesFile);
                AddParameter(_parameters, "IssuanceTransformRules", issuanceTransformRules);
                AddParameter(_parameters, "IssuanceTransformRulesFile", issuanceTransformRulesFile);
                AddParameter(_parameters, "MonitoringEnabled", monitoringEnabled);
                // NotBeforeSkew and TokenLifetime are ints and always sent, so 0 is passed as 0.
                AddParameter(_parameters, "NotBeforeSkew", notBeforeSkew);
                AddParameter(_parameters, "Notes", notes);
                AddParameter(_parameters, "ProtocolProfile", protocolProfile);
                // Passed as the List itself, with no array conversion.
                AddParameter(_parameters, "RequestSigningCertificate", requestSigningCertificate);
                // A nullable without a value is dropped; true or false is sent.
                AddParameter(_parameters, "RequiresEncryptedNameID", requiresEncryptedNameId);
                AddParameter(_parameters, "RequireSignedSamlRequests", requireSignedSamlRequests);
                // Endpoints go as an array of the local SamlEndpoint type when the list is
                // non-null.
                AddParameter(_parameters, "SamlEndpoint", samlEndpoint != null ? samlEndpoint.ToArray() : null);
                AddParameter(_parameters, "SamlResponseSignature", samlResponseSignature);
                AddParameter(_parameters, "SignatureAlgorithm", signatureAlgorithm);
                AddParameter(_parameters, "SigningCertificateRevocationCheck", signingCertificateRevocationCheck);
                AddParameter(_parameters, "TokenLifetime", tokenLifetime);
                AddParameter(_parameters, "WSFedEndpoint", wSFedEndpoint);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                // One Add-ADFSRelyingPartyTrust command with every non-null field.
                PsHelper.InvokeCommand(runspace, "Add-ADFSRelyingPartyTrust", _psParams, out errorDescription);
            }
        }
        /// <summary>
        /// Get-ADFSRelyingPartyTrust 
        /// </summary>
        public static List<RelyingPartyTrust> GetRelyingPartyTrust(out String errorDescription)
        {
            // Lists every relying party trust, skipping results whose BaseObject is null.
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _results = PsHelper.InvokeCommand(runspace, "Get-ADFSRelyingPartyTrust", null, out errorDescription);
                List<RelyingPartyTrust> _listReturn = new List<RelyingPartyTrust>();
                if (_results.Length > 0)
                {
                    foreach (var _item in _results)
                    {
                        if (_item.BaseObject == null)
                        {
                            continue;
                        }
                        // Each result becomes a new local RelyingPartyTrust filled by
                        // PropetiesMapper.
                        var _copy = new RelyingPartyTrust();
                        PropetiesMapper.CopyPropertiesTo(_item.BaseObject, _copy);
                        _listReturn.Add(_copy);
                    }
                }
                return _listReturn;
            }
        }
        /// <summary>
        /// Get-ADFSRelyingPartyTrust
        /// </summary>
        public static RelyingPartyTrust GetRelyingPartyTrustByIdentifier(String identifier, out String errorDescription)
        {
            // Returns the trust with this identifier only when exactly one result comes back; the
            // single string is passed where the cmdlet accepts a collection.
            if (identifier == null)
            {
                throw new ArgumentNullException("identifier");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                //Get-ADFSRelyingPartyTrust -Identifier <Collection`1>
                var _psParams = PsHelper.CreateParameters(new String[] { "Identifier" }, new object[] { identifier });
                var _results = PsHelper.InvokeCommand(runspace, "Get-ADFSRelyingPartyTrust", _psParams, out errorDescription);
                if (_results.Length == 1)
                {
                    if (_results[0].BaseObject == null)
                    {
                        return null;
                    }
                    var _copy = new RelyingPartyTrust();
                    PropetiesMapper.CopyPropertiesTo(_results[0].BaseObject, _copy);
                    return _copy;
                }
                return null;
            }
        }

        /// <summary>
        /// Same single-result lookup by display name.
        /// </summary>
        public static RelyingPartyTrust GetRelyingPartyTrustByName(String name, out String errorDescription)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _psParams = PsHelper.CreateParameters(new String[] { "Name" }, new object[] { name });
                var _results = PsHelper.InvokeCommand(runspace, "Get-ADFSRelyingPartyTrust", _psParams, out errorDescription);
                if (_results.Length == 1)
                {
                    if (_results[0].BaseObject == null)
                    {
                        return null;
                    }
                    var _copy = new RelyingPartyTrust();
                    PropetiesMapper.CopyPropertiesTo(_results[0].BaseObject, _copy);
                    return _copy;
                }
                return null;
            }
        }

        /// <summary>
        /// Set-ADFSRelyingPartyTrust
        /// </summary>
        public static void SetRelyingPartyTrustByName(
            string targetName,
            RelyingPartyTrust targetRelyingPartyTrust,
            out String errorDescription
        )
        {
            // Null arguments are rejected with ArgumentException. SamlEndpoints null is replaced
            // by an empty list so the endpoint loop has something to enumerate; ClaimsAccepted is
            // passed as-is and must be non-null, because it is enumerated the same way.
            if (targetName == null)
                throw new ArgumentException("targetName");
            if (targetRelyingPartyTrust == null)
                throw new ArgumentException("targetRelyingPartyTrust");

            SetRelyingPartyTrustByName(
                targetName,
                targetRelyingPartyTrust.AutoUpdateEnabled,
                targetRelyingPartyTrust.ClaimsAccepted,
                targetRelyingPartyTrust.DelegationAuthorizationRules,
                targetRelyingPartyTrust.DelegationAuthorizationRulesFile,
                targetRelyingPartyTrust.EncryptClaims,
                targetRelyingPartyTrust.EncryptionCertificate,
                targetRelyingPartyTrust.EncryptionCertificateRevocationCheck,
                targetRelyingPartyTrust.Identifier,
                targetRelyingPartyTrust.ImpersonationAuthorizationRules,
                targetRelyingPartyTrust.ImpersonationAuthorizationRulesFile,
                targetRelyingPartyTrust.IssuanceAuthorizationRules,
                targetRelyingPartyTrust.IssuanceAuthorizationRulesFile,
                targetRelyingPartyTrust.IssuanceTransformRules,
                targetRelyingPartyTrust.IssuanceTransformRulesFile,
                targetRelyingPartyTrust.MetadataUrl,
                targetRelyingPartyTrust.MonitoringEnabled,
                targetRelyingPartyTrust.Name,
                targetRelyingPartyTrust.NotBeforeSkew,
                targetRelyingPartyTrust.Notes,
                targetRelyingPartyTrust.ProtocolProfile,
                targetRelyingPartyTrust.RequestSigningCertificate,
                targetRelyingPartyTrust.RequiresEncryptedNameId,
                targetRelyingPartyTrust.RequireSignedSamlRequests,
                targetRelyingPartyTrust.SamlEndpoints ?? new List<SamlEndpoint>(),
                targetRelyingPartyTrust.SamlResponseSignature,
                targetRelyingPartyTrust.SignatureAlgorithm,
                targetRelyingPartyTrust.SigningCertificateRevocationCheck,
                targetRelyingPartyTrust.TokenLifetime,
                targetRelyingPartyTrust.WSFedEndpoint,
                out errorDescription);

        }

        /// <summary>
        /// Set-ADFSRelyingPartyTrust
        /// </summary>
        public static void SetRelyingPartyTrustByIdentifier(
            string targetIdentifier,
            RelyingPartyTrust targetRelyingPartyTrust,
            out String errorDescription
        )
        {
            // Same forwarding as the name-keyed version, with the existing trust found by
            // targetIdentifier.
            if (targetIdentifier == null)
                throw new ArgumentException("targetIdentifier");
            if (targetRelyingPartyTrust == null)
                throw new ArgumentException("targetRelyingPartyTrust");

            SetRelyingPartyTrustByIdentifier(
                targetIdentifier,
                targetRelyingPartyTrust.AutoUpdateEnabled,
                targetRelyingPartyTrust.ClaimsAccepted,
                targetRelyingPartyTrust.DelegationAuthorizationRules,
                targetRelyingPartyTrust.DelegationAuthorizationRulesFile,
                targetRelyingPartyTrust.EncryptClaims,
                targetRelyingPartyTrust.EncryptionCertificate,
                targetRelyingPartyTrust.EncryptionCertificateRevocationCheck,
                targetRelyingPartyTrust.Identifier,
                targetRelyingPartyTrust.ImpersonationAuthorizationRules,
                targetRelyingPartyTrust.ImpersonationAuthorizationRulesFile,
                targetRelyingPartyTrust.IssuanceAuthorizationRules,
                targetRelyingPartyTrust.IssuanceAuthorizationRulesFile,
                targetRelyingPartyTrust.IssuanceTransformRules,
                targetRelyingPartyTrust.IssuanceTransformRulesFile,
                targetRelyingPartyTrust.MetadataUrl,
                targetRelyingPartyTrust.MonitoringEnabled,
                targetRelyingPartyTrust.Name,
                targetRelyingPartyTrust.NotBeforeSkew,
                targetRelyingPartyTrust.Notes,
                targetRelyingPartyTrust.ProtocolProfile,
                targetRelyingPartyTrust.RequestSigningCertificate,
                targetRelyingPartyTrust.RequiresEncryptedNameId,
                targetRelyingPartyTrust.RequireSignedSamlRequests,
                targetRelyingPartyTrust.SamlEndpoints ?? new List<SamlEndpoint>(),
                targetRelyingPartyTrust.SamlResponseSignature,
                targetRelyingPartyTrust.SignatureAlgorithm,
                targetRelyingPartyTrust.SigningCertificateRevocationCheck,
                targetRelyingPartyTrust.TokenLifetime,
                targetRelyingPartyTrust.WSFedEndpoint,
                out errorDescription);
        }

        /// <summary>
        /// Set-ADFSRelyingPartyTrust - current command
        /// 
        /// The Set-ADFSRelyingPartyTrust cmdlet updates settings on an existing AD FS relying party trust.
        /// 
        /// ByIdentifier:
        /// #Set-ADFSRelyingPartyTrust -Name <string> [-AutoUpdateEnabled <bool>] [-ClaimsProviderName <string[]>] [-DelegationAuthorizationRules <string>] [-Enabled <bool>] [-EncryptClaims <bool>] [-EncryptionCertificate <X509Certificate2>] [-EncryptionCertificateRevocationCheck <string>] [-Identifier <string[]>] [-ImpersonationAuthorizationRules <string>] [-ImpersonationAuthorizationRulesFile <string>] [-IssuanceAuthorizationRules <string>] [-IssuanceAuthorizationRulesFile <string>] [-IssuanceTransformRules <string>] [-IssuanceTransformRulesFile <string>] [-MetadataURL <Uri>] [-MonitoringEnabled <bool>] [-NotBeforeSkew <int>] [-Notes <string>] [-ProtocolProfile <string>] [-RequestSigningCertificate <X509Certificate2[]>] [-RequiresEncryptedNameID <bool?>] [-RequireSignedSamlRequests <bool?>] [-SamlEndpoint <SamlEndpoint[]>] [-SamlResponseSignature <string>] [-SignatureAlgorithm <string>] [-SigningCertificateRevocationCheck <string>] [-TokenLifetime <int>] [-WSFedEndpoint <Uri>] <CommonParameters>]
        /// 
        /// ByName:
        /// # Set-ADFSRelyingPartyTrust [-TargetName <string>] [-TargetIdentifier <string>] [-TargetCertificate <X509Certificate2>] <CommonParameters> [-AutoUpdateEnabled <bool>] [-ClaimsAccepted <ClaimDescription[]>] [-DelegationAuthorizationRules <string>] [-DelegationAuthorizationRulesFile <string>] [-EncryptClaims <bool>] [-EncryptionCertificate <X509Certificate2>] [-EncryptionCertificateRevocationCheck <string>] [-Identifier <string[]>] [-ImpersonationAuthorizationRules <string>] [-ImpersonationAuthorizationRulesFile <string>] [-IssuanceAuthorizationRules <string>] [-IssuanceAuthorizationRulesFile <string>] [-IssuanceTransformRules <string>] [-IssuanceTransformRulesFile <string>] [-MetadataURL <Uri>] [-MonitoringEnabled <bool>] [-Name <string>] [-NotBeforeSkew <int>] [-Notes <string>] [-ProtocolProfile <string>] [-RequestSigningCertificate <X509Certificate2[]>] [-RequireEncryptedNameId <bool>] [-RequireSignedSamlRequests <bool>] [-SamlResponseSignature <SamlResponseSignatureType>] [-SignatureAlgorithm <string>] [-SigningCertificateRevocationCheck <X509RevocationMode>] [-TokenLifetime <int>] [-WSFedEndpoint <Uri>]
        /// </summary>
        public static void SetRelyingPartyTrustByIdentifier(
        string targetIdentifier,
        Boolean autoUpdateEnabled,
        List<ClaimDescription> claimAccepted,
        string delegationAuthorizationRules,
        string delegationAuthorizationRulesFile,
        Boolean encryptClaims,
        X509Certificate2 encryptionCertificate,
        string encryptionCertificateRevocationCheck,
        string[] identifier,
        string impersonationAuthorizationRules,
        string impersonationAuthorizationRulesFile,
        string issuanceAuthorizationRules,
        string issuanceAuthorizationRulesFile,
        string issuanceTransformRules,
        string issuanceTransformRulesFile,
        Uri metadataUrl,
        bool monitoringEnabled,
        string name,
        Int32 notBeforeSkew,
        string notes,
        string protocolProfile,
        List<X509Certificate2> requestSigningCertificate,
        Nullable<bool> requiresEncryptedNameId,
        Nullable<bool> requireSignedSamlRequests,
        List<SamlEndpoint> samlEndpoint,
        string samlResponseSignature,
        string signatureAlgorithm,
        string signingCertificateRevocationCheck,
        Int32 tokenLifetime,
        Uri wSFedEndpoint,
        out String errorDescription
        )
        {
            // Sends every non-null field without reading the current trust, so this is a full
            // overwrite, not a diff. The new identifier array and the name are required;
            // targetIdentifier itself is added only when non-null.
            if (identifier == null)
                throw new ArgumentException("targetIdentifier");
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // Unlike the Add overload, TargetIdentifier goes through AddParameter, so a null
                // target is silently left off.
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetIdentifier", targetIdentifier);
                // Value-type fields such as AutoUpdateEnabled and EncryptClaims are always sent.
                AddParameter(_parameters, "AutoUpdateEnabled", autoUpdateEnabled);
                // Local ClaimDescription objects are copied into snap-in instances created through
                // their non-public parameterless constructor.
                var _claimAccepted = new List<object>();
                // A null claimAccepted throws NullReferenceException here.
                foreach (var _item in claimAccepted)
                {
                    var _copy = Activator.CreateInstance(typeof(Microsoft.IdentityServer.PowerShell.Resources.ClaimDescription), true);
                    PropetiesMapper.CopyPropertiesTo(_item, _copy);
                    _claimAccepted.Add(_copy);
                }
                // An empty list sends null and is dropped.
                AddParameter(_parameters, "ClaimAccepted", _claimAccepted.Count > 0 ? _claimAccepted.ToArray() : null);
                AddParameter(_parameters, "DelegationAuthorizationRules", delegationAuthorizationRules);
                AddParameter(_parameters, "DelegationAuthorizationRulesFile", delegationAuthorizationRulesFile);
                AddParameter(_parameters, "EncryptClaims", encryptClaims);
                // addNull sends a null certificate as $null, clearing it on the trust.
                AddParameter(_parameters, "EncryptionCertificate", encryptionCertificate, true);
                AddParameter(_parameters, "EncryptionCertificateRevocationCheck", encryptionCertificateRevocationCheck);
                // The full identifier array replaces the trust's identifiers.
                AddParameter(_parameters, "Identifier", identifier);
                AddParameter(_parameters, "ImpersonationAuthorizationRules", impersonationAuthorizationRules);
                AddParameter(_parameters, "ImpersonationAuthorizationRulesFile", impersonationAuthorizationRulesFile);
                AddParameter(_parameters, "IssuanceAuthorizationRules", issuanceAuthorizationRules);
                AddParameter(_parameters, "IssuanceAuthorizationRulesFile", issuanceAuthorizationRulesFile);
                AddParameter(_parameters, "IssuanceTransformRules", issuanceTransformRules);
                AddParameter(_parameters, "IssuanceTransformRulesFile", issuanceTransformRulesFile);
                // Spelled MetadataUrl here; PowerShell binds parameter names case-insensitively,
                // so it reaches the same parameter as MetadataURL.
                AddParameter(_parameters, "MetadataUrl", metadataUrl);
                AddParameter(_parameters, "MonitoringEnabled", monitoringEnabled);
                AddParameter(_parameters, "Name", name);
                AddParameter(_parameters, "NotBeforeSkew", notBeforeSkew);
                // An empty notes string becomes null and is dropped, so notes cannot be cleared
                // here.
                AddParameter(_parameters, "Notes", string.IsNullOrEmpty(notes) ? null : notes);
                AddParameter(_parameters, "ProtocolProfile", protocolProfile);
                // The certificate list is passed as a List, with no array conversion.
                AddParameter(_parameters, "RequestSigningCertificate", requestSigningCertificate);
                AddParameter(_parameters, "RequiresEncryptedNameId", requiresEncryptedNameId);
                AddParameter(_parameters, "RequireSignedSamlRequests", requireSignedSamlRequests);

                // Holds snap-in SamlEndpoint objects built from the local endpoints.
                var _samlEndpoints = new List<object>();
                //
                // _ [0] = protocol, [1] = location, [2] = responseLocation, [3] = binding, [4] = isDefault, [5] = index 
                //
                foreach (var _item in samlEndpoint)
                {
                    // Values in the constructor order given by the comment above.
                    var _args = new object[]
                                    {
                                        _item.Protocol,
                                        _item.Location,
                                        _item.ResponseLocation,
                                        _item.Binding,
                                        _item.IsDefault,
                                        _item.Index
                                    };
                    // Reflection reaches the non-public six-argument constructor; the default
                    // binder converts the values with the UI culture.
                    var _copy = Activator.CreateInstance(
                                typeof(Microsoft.IdentityServer.PowerShell.Resources.SamlEndpoint),
                  System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic
                  | System.Reflection.BindingFlags.CreateInstance,
                                null,
                                _args,
                                System.Threading.Thread.CurrentThread.CurrentUICulture);

                    // Remaining properties are copied after construction.
                    PropetiesMapper.CopyPropertiesTo(_item, _copy);
                    _samlEndpoints.Add(_copy);
                }
                // An empty list sends null, which is dropped.
                AddParameter(_parameters, "SamlEndpoint", _samlEndpoints.Count > 0 ? _samlEndpoints.ToArray() : null);
                AddParameter(_parameters, "SamlResponseSignature", samlResponseSignature);
                AddParameter(_parameters, "SignatureAlgorithm", signatureAlgorithm);
                AddParameter(_parameters, "SigningCertificateRevocationCheck", signingCertificateRevocationCheck);
                AddParameter(_parameters, "TokenLifetime", tokenLifetime);
                // A null WSFedEndpoint is sent as $null.
                AddParameter(_parameters, "WSFedEndpoint", wSFedEndpoint, true);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                // One Set command carrying every non-null field.
                PsHelper.InvokeCommand(runspace, "Set-ADFSRelyingPartyTrust", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Set-ADFSRelyingPartyTrust - current command
        /// 
        /// The Set-ADFSRelyingPartyTrust cmdlet updates settings on an existing AD FS relying party trust.
        /// 
        /// ByIdentifier:
        /// #Set-ADFSRelyingPartyTrust -Name <string> [-AutoUpdateEnabled <bool>] [-ClaimsProviderName <string[]>] [-DelegationAuthorizationRules <string>] [-Enabled <bool>] [-EncryptClaims <bool>] [-EncryptionCertificate <X509Certificate2>] [-EncryptionCertificateRevocationCheck <string>] [-Identifier <string[]>] [-ImpersonationAuthorizationRules <string>] [-ImpersonationAuthorizationRulesFile <string>] [-IssuanceAuthorizationRules <string>] [-IssuanceAuthorizationRulesFile <string>] [-IssuanceTransformRules <string>] [-IssuanceTransformRulesFile <string>] [-MetadataURL <Uri>] [-MonitoringEnabled <bool>] [-NotBeforeSkew <int>] [-Notes <string>] [-ProtocolProfile <string>] [-RequestSigningCertificate <X509Certificate2[]>] [-RequiresEncryptedNameID <bool?>] [-RequireSignedSamlRequests <bool?>] [-SamlEndpoint <SamlEndpoint[]>] [-SamlResponseSignature <string>] [-SignatureAlgorithm <string>] [-SigningCertificateRevocationCheck <string>] [-TokenLifetime <int>] [-WSFedEndpoint <Uri>] <CommonParameters>]
        /// ByName:
        /// # Set-ADFSRelyingPartyTrust [-TargetName <string>] [-TargetIdentifier <string>] [-TargetCertificate <X509Certificate2>] <CommonParameters> [-AutoUpdateEnabled <bool>] [-ClaimsAccepted <ClaimDescription[]>] [-DelegationAuthorizationRules <string>] [-DelegationAuthorizationRulesFile <string>] [-EncryptClaims <bool>] [-EncryptionCertificate <X509Certificate2>] [-EncryptionCertificateRevocationCheck <string>] [-Identifier <string[]>] [-ImpersonationAuthorizationRules <string>] [-ImpersonationAuthorizationRulesFile <string>] [-IssuanceAuthorizationRules <string>] [-IssuanceAuthorizationRulesFile <string>] [-IssuanceTransformRules <string>] [-IssuanceTransformRulesFile <string>] [-MetadataURL <Uri>] [-MonitoringEnabled <bool>] [-Name <string>] [-NotBeforeSkew <int>] [-Notes <string>] [-ProtocolProfile <string>] [-RequestSigningCertificate <X509Certificate2[]>] [-RequireEncryptedNameId <bool>] [-RequireSignedSamlRequests <bool>] [-SamlResponseSignature <SamlResponseSignatureType>] [-SignatureAlgorithm <string>] [-SigningCertificateRevocationCheck <X509RevocationMode>] [-TokenLifetime <int>] [-WSFedEndpoint <Uri>]
        /// </summary>
        public static void SetRelyingPartyTrustByName(
        string targetName,
        Boolean autoUpdateEnabled,
        List<ClaimDescription> claimAccepted,
        string delegationAuthorizationRules,
        string delegationAuthorizationRulesFile,
        Boolean encryptClaims,
        X509Certificate2 encryptionCertificate,
        string encryptionCertificateRevocationCheck,
        string[] identifier,
        string impersonationAuthorizationRules,
        string impersonationAuthorizationRulesFile,
        string issuanceAuthorizationRules,
        string issuanceAuthorizationRulesFile,
        string issuanceTransformRules,
        string issuanceTransformRulesFile,
        Uri metadataUrl,
        bool monitoringEnabled,
        string name,
        Int32 notBeforeSkew,
        string notes,
        string protocolProfile,
        List<X509Certificate2> requestSigningCertificate,
        Nullable<bool> requiresEncryptedNameId,
        Nullable<bool> requireSignedSamlRequests,
        List<SamlEndpoint> samlEndpoint,
        string samlResponseSignature,
        string signatureAlgorithm,
        string signingCertificateRevocationCheck,
        Int32 tokenLifetime,
        Uri wSFedEndpoint,
        out String errorDescription
        )
        {
            // Same full overwrite as the identifier-keyed overload, with the trust found by
            // TargetName; the identifier array and the name are required.
            if (identifier == null)
                throw new ArgumentException("identifier");
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                // A null targetName is left off by AddParameter rather than rejected.
                AddParameter(_parameters, "TargetName", targetName);
                AddParameter(_parameters, "AutoUpdateEnabled", autoUpdateEnabled);
                var _claimAccepted = new List<object>();
                // A null claimAccepted throws NullReferenceException here.
                foreach (var _item in claimAccepted)
                {
                    var _copy = Activator.CreateInstance(typeof(Microsoft.IdentityServer.PowerShell.Resources.ClaimDescription), true);
                    PropetiesMapper.CopyPropertiesTo(_item, _copy);
                    _claimAccepted.Add(_copy);
                }
                // An empty list sends null and is dropped.
                AddParameter(_parameters, "ClaimAccepted", _claimAccepted.Count > 0 ? _claimAccepted.ToArray() : null);
                AddParameter(_parameters, "DelegationAuthorizationRules", delegationAuthorizationRules);
                AddParameter(_parameters, "DelegationAuthorizationRulesFile", delegationAuthorizationRulesFile);
                AddParameter(_parameters, "EncryptClaims", encryptClaims);
                // A null certificate is sent as $null and clears it.
                AddParameter(_parameters, "EncryptionCertificate", encryptionCertificate, true);
                AddParameter(_parameters, "EncryptionCertificateRevocationCheck", encryptionCertificateRevocationCheck);
                AddParameter(_parameters, "Identifier", identifier);
                AddParameter(_parameters, "ImpersonationAuthorizationRules", impersonationAuthorizationRules);
                AddParameter(_parameters, "ImpersonationAuthorizationRulesFile", impersonationAuthorizationRulesFile);
                AddParameter(_parameters, "IssuanceAuthorizationRules", issuanceAuthorizationRules);
                AddParameter(_parameters, "IssuanceAuthorizationRulesFile", issuanceAuthorizationRulesFile);
                AddParameter(_parameters, "IssuanceTransformRules", issuanceTransformRules);
                AddParameter(_parameters, "IssuanceTransformRulesFile", issuanceTransformRulesFile);
                // Case-insensitive binding makes MetadataUrl equivalent to MetadataURL.
                AddParameter(_parameters, "MetadataUrl", metadataUrl);
                AddParameter(_parameters, "MonitoringEnabled", monitoringEnabled);
                AddParameter(_parameters, "Name", name);
                AddParameter(_parameters, "NotBeforeSkew", notBeforeSkew);
                // "" is mapped to null and left off.
                AddParameter(_parameters, "Notes", string.IsNullOrEmpty(notes) ? null : notes);
                AddParameter(_parameters, "ProtocolProfile", protocolProfile);
                AddParameter(_parameters, "RequestSigningCertificate", requestSigningCertificate);
                AddParameter(_parameters, "RequiresEncryptedNameId", requiresEncryptedNameId);
                AddParameter(_parameters, "RequireSignedSamlRequests", requireSignedSamlRequests);

                var _samlEndpoints = new List<object>();
                //
                // _ [0] = protocol, [1] = location, [2] = responseLocation, [3] = binding, [4] = isDefault, [5] = index 
                //
                foreach (var _item in samlEndpoint)
                {
                    var _args = new object[]
                                    {
                                        _item.Protocol,
                                        _item.Location,
                                        _item.ResponseLocation,
                                        _item.Binding,
                                        _item.IsDefault,
                                        _item.Index
                                    };
                    // Reflective construction of the snap-in endpoint from the six values
                    // collected above.
                    var _copy = Activator.CreateInstance(
                                typeof(Microsoft.IdentityServer.PowerShell.Resources.SamlEndpoint),
                  System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic
                  | System.Reflection.BindingFlags.CreateInstance,
                                null,
                                _args,
                                System.Threading.Thread.CurrentThread.CurrentUICulture);

                    PropetiesMapper.CopyPropertiesTo(_item, _copy);
                    _samlEndpoints.Add(_copy);
                }
                // An empty endpoint list sends null and is dropped.
                AddParameter(_parameters, "SamlEndpoint", _samlEndpoints.Count > 0 ? _samlEndpoints.ToArray() : null);
                AddParameter(_parameters, "SamlResponseSignature", samlResponseSignature);
                AddParameter(_parameters, "SignatureAlgorithm", signatureAlgorithm);
                AddParameter(_parameters, "SigningCertificateRevocationCheck", signingCertificateRevocationCheck);
                AddParameter(_parameters, "TokenLifetime", tokenLifetime);
                // WSFedEndpoint is always included, even as $null.
                AddParameter(_parameters, "WSFedEndpoint", wSFedEndpoint, true);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                // One Set command by name with every non-null field.
                PsHelper.InvokeCommand(runspace, "Set-ADFSRelyingPartyTrust", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Set-ADFSRelyingPartyTrust - current command
        /// </summary>
        public static void SetRelyingPartyTrust(RelyingPartyTrust targetRelyingPartyTrust, out String errorDescription)
        {
            // Targets the trust by its first identifier and also sends the whole array as the new
            // Identifier. A null Identifier throws NullReferenceException and an empty one throws
            // IndexOutOfRangeException while the arguments are read, before anything is sent.
            if (targetRelyingPartyTrust == null)
                throw new ArgumentException("targetRelyingPartyTrust");

            SetRelyingPartyTrustByIdentifier(
                targetRelyingPartyTrust.Identifier[0],
                targetRelyingPartyTrust.AutoUpdateEnabled,
                targetRelyingPartyTrust.ClaimsAccepted,
                targetRelyingPartyTrust.DelegationAuthorizationRules,
                targetRelyingPartyTrust.DelegationAuthorizationRulesFile,
                targetRelyingPartyTrust.EncryptClaims,
                targetRelyingPartyTrust.EncryptionCertificate,
                targetRelyingPartyTrust.EncryptionCertificateRevocationCheck,
                targetRelyingPartyTrust.Identifier,
                targetRelyingPartyTrust.ImpersonationAuthorizationRules,
                targetRelyingPartyTrust.ImpersonationAuthorizationRulesFile,
                targetRelyingPartyTrust.IssuanceAuthorizationRules,
                targetRelyingPartyTrust.IssuanceAuthorizationRulesFile,
                targetRelyingPartyTrust.IssuanceTransformRules,
                targetRelyingPartyTrust.IssuanceTransformRulesFile,
                targetRelyingPartyTrust.MetadataUrl,
                targetRelyingPartyTrust.MonitoringEnabled,
                targetRelyingPartyTrust.Name,
                targetRelyingPartyTrust.NotBeforeSkew,
                targetRelyingPartyTrust.Notes,
                targetRelyingPartyTrust.ProtocolProfile,
                targetRelyingPartyTrust.RequestSigningCertificate,
                targetRelyingPartyTrust.RequiresEncryptedNameId,
                targetRelyingPartyTrust.RequireSignedSamlRequests,
                targetRelyingPartyTrust.SamlEndpoints ?? new List<SamlEndpoint>(),
                targetRelyingPartyTrust.SamlResponseSignature,
                targetRelyingPartyTrust.SignatureAlgorithm,
                targetRelyingPartyTrust.SigningCertificateRevocationCheck,
                targetRelyingPartyTrust.TokenLifetime,
                targetRelyingPartyTrust.WSFedEndpoint,
                out errorDescription);

        }
        /// <summary>
        /// Removes by the first identifier when one is usable, otherwise by Name.
        /// </summary>
        public static void RemoveRelyingPartyTrust(RelyingPartyTrust relyingPartyTrust, out String errorDescription)
        {
             if(relyingPartyTrust == null)
             {
                 throw new ArgumentException("relyingPartyTrust");
             }

             // The checks short-circuit in order: a null array, an empty array, or a null or empty
             // first entry each fall back to Name. For example, Identifier {""} with Name "App"
             // removes by the name "App".
             if (relyingPartyTrust.Identifier != null && relyingPartyTrust.Identifier.Length > 0 && !string.IsNullOrEmpty(relyingPartyTrust.Identifier[0]))
             {
                 RemoveRelyingPartyTrustByTargetIdentifier(relyingPartyTrust.Identifier[0], out errorDescription);
             }
             else
             {
                 RemoveRelyingPartyTrustByTargetName(relyingPartyTrust.Name, out errorDescription);
             }
        }

        /// <summary>
        /// Remove-ADFSRelyingPartyTrust
        /// </summary>
        public static void RemoveRelyingPartyTrustByTargetName(String targetName, out String errorDescription)
        {
            // Removes the relying party trust with this display name.
            if (targetName == null)
            {
                throw new ArgumentNullException("targetName");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetName", targetName);
                var _parameterNames = new List<string>();
                // String-typed values, since only TargetName is stored.
                var _parameterValues = new List<string>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add((string)_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Remove-ADFSRelyingPartyTrust", _psParams, out errorDescription);
            }
        }
        /// <summary>
        /// Remove-ADFSRelyingPartyTrust
        /// </summary>
        public static void RemoveRelyingPartyTrustByTargetIdentifier(String targetIdentifier, out String errorDescription)
        {
            // Removes by identifier; null is rejected with ArgumentException.
            if (targetIdentifier == null)
            {
                throw new ArgumentException("targetIdentifier");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetIdentifier", targetIdentifier);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<string>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add((string)_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Remove-ADFSRelyingPartyTrust", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Same identifier-first choice as removal, for Disable-ADFSRelyingPartyTrust.
        /// </summary>
        public static void DisableRelyingPartyTrust(RelyingPartyTrust relyingPartyTrust, out String errorDescription)
        {
            if (relyingPartyTrust == null)
            {
                throw new ArgumentNullException("relyingPartyTrust");
            }

            if (relyingPartyTrust.Identifier != null && relyingPartyTrust.Identifier.Length > 0 && !string.IsNullOrEmpty(relyingPartyTrust.Identifier[0]))
            {
                DisableRelyingPartyTrustByIdentifier(relyingPartyTrust.Identifier[0], out errorDescription);
            }
            else
            {
                DisableRelyingPartyTrustByName(relyingPartyTrust.Name, out errorDescription);
            }
        }

        /// <summary>
        /// Disable-ADFSRelyingPartyTrust
        /// </summary>
        public static void DisableRelyingPartyTrustByName(String targetName, out String errorDescription)
        {
            // Disables the relying party trust with this display name.
            if (targetName == null)
            {
                throw new ArgumentNullException("targetName");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetName", targetName);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<string>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add((string)_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Disable-ADFSRelyingPartyTrust", _psParams, out errorDescription);
            }
        }
        /// <summary>
        /// Disable-ADFSRelyingPartyTrust
        /// </summary>
        public static void DisableRelyingPartyTrustByIdentifier(String targetIdentifier, out String errorDescription)
        {
            // Disables by identifier.
            if (targetIdentifier == null)
            {
                throw new ArgumentException("targetIdentifier");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetIdentifier", targetIdentifier);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<string>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add((string)_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Disable-ADFSRelyingPartyTrust", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Same identifier-first choice, for Enable-ADFSRelyingPartyTrust.
        /// </summary>
        public static void EnableRelyingPartyTrust(RelyingPartyTrust relyingPartyTrust, out String errorDescription)
        {
            if (relyingPartyTrust == null)
            {
                throw new ArgumentException("relyingPartyTrust");
            }

            if (relyingPartyTrust.Identifier != null && relyingPartyTrust.Identifier.Length > 0 && !string.IsNullOrEmpty(relyingPartyTrust.Identifier[0]))
            {
                EnableRelyingPartyTrustByIdentifier(relyingPartyTrust.Identifier[0], out errorDescription);
            }
            else
            {
                EnableRelyingPartyTrustByName(relyingPartyTrust.Name, out errorDescription);
            }
        }

        /// <summary>
        /// Enable-ADFSRelyingPartyTrust
        /// </summary>
        public static void EnableRelyingPartyTrustByName(String targetName, out String errorDescription)
        {
            // Enables the relying party trust with this display name.
            if (targetName == null)
            {
                throw new ArgumentNullException("targetName");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetName", targetName);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<string>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add((string)_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Enable-ADFSRelyingPartyTrust", _psParams, out errorDescription);
            }
        }
        /// <summary>
        /// Enable-ADFSRelyingPartyTrust
        /// </summary>
        public static void EnableRelyingPartyTrustByIdentifier(String targetIdentifier, out String errorDescription)
        {
            // Enables by identifier; the object-typed value list needs no cast.
            if (targetIdentifier == null)
            {
                throw new ArgumentException("targetIdentifier");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetIdentifier", targetIdentifier);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Enable-ADFSRelyingPartyTrust", _psParams, out errorDescription);
            }
        }

        /// <summary>
        /// Same identifier-first choice, for Update-ADFSRelyingPartyTrust.
        /// </summary>
        public static void UpdateRelyingPartyTrust(RelyingPartyTrust relyingPartyTrust, out String errorDescription)
        {
            if (relyingPartyTrust == null)
            {
                throw new ArgumentException("relyingPartyTrust");
            }

            if (relyingPartyTrust.Identifier != null && relyingPartyTrust.Identifier.Length > 0 && !string.IsNullOrEmpty(relyingPartyTrust.Identifier[0]))
            {
                UpdateRelyingPartyTrustByIdentifier(relyingPartyTrust.Identifier[0], out errorDescription);
            }
            else
            {
                UpdateRelyingPartyTrustByName(relyingPartyTrust.Name, out errorDescription);
            }
        }

        /// <summary>
        /// Update-ADFSRelyingPartyTrust
        /// </summary>
        public static void UpdateRelyingPartyTrustByName(String targetName, out String errorDescription)
        {
            // Runs the update for the trust with this display name.
            if (targetName == null)
            {
                throw new ArgumentNullException("targetName");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetName", targetName);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Update-ADFSRelyingPartyTrust", _psParams, out errorDescription);
            }
        }
        /// <summary>
        /// Update-ADFSRelyingPartyTrust
        /// </summary>
        public static void UpdateRelyingPartyTrustByIdentifier(String targetIdentifier, out String errorDescription)
        {
            // Runs the update for the trust with this identifier.
            if (targetIdentifier == null)
            {
                throw new ArgumentException("targetIdentifier");
            }
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _parameters = new Dictionary<string, object>();
                AddParameter(_parameters, "TargetIdentifier", targetIdentifier);
                var _parameterNames = new List<string>();
                var _parameterValues = new List<object>();
                foreach (var _item in _parameters.Keys)
                {
                    _parameterNames.Add(_item);
                    _parameterValues.Add(_parameters[_item]);
                }
                var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                PsHelper.InvokeCommand(runspace, "Update-ADFSRelyingPartyTrust", _psParams, out errorDescription);
            }
        }
        #endregion RelyingPartyTrust

        #region Properties
        /// <summary>
        /// Get-ADFSProperties
        /// </summary>
        public static Properties GetProperties(out String errorDescription)
        {
            // Returns the service properties only when the cmdlet yields exactly one object with a
            // non-null BaseObject, otherwise null. SetProperties relies on this to get the current
            // values.
            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                var _results = PsHelper.InvokeCommand(runspace, "Get-ADFSProperties", null, out errorDescription);
                if (_results.Length == 1 && _results[0].BaseObject != null)
                {
                    // The single result is copied onto a new local Properties object.
                    var _copy = new Properties();
                    PropetiesMapper.CopyPropertiesTo(_results[0].BaseObject, _copy);
                    return _copy;
                }
                return null;
            }
        }

        /// <summary>
        /// Set-ADFSProperties
        /// </summary>
        public static void SetProperties(Properties properties, out String errorDescription)
        {
            // Forwards every field of properties to the diff overload; a null properties fails on
            // the first read.
            SetProperties(
                properties.AcceptableIdentifiers,
                properties.AddProxyAuthorizationRules,
                properties.ArtifactDbConnection,
                properties.AuthenticationContextOrder,
                properties.AutoCertificateRollover,
                properties.CertificateCriticalThreshold,
                properties.CertificateDuration,
                properties.CertificateGenerationThreshold,
                properties.CertificatePromotionThreshold,
                properties.CertificateRolloverInterval,
                properties.CertificateThresholdMinutesMultiplier,
                properties.ContactPerson,
                properties.EncryptionCertRevocationCheck,
                properties.ExtendedProtectionTokenCheck,
                properties.FederationPassiveAddress,
                properties.HostName,
                properties.HttpPort,
                properties.HttpsPort,
                properties.Identifier,
                properties.LogLevel,
                properties.MonitoringInterval,
                properties.NetTcpPort,
                properties.NtlmOnlySupportedClientAtProxy,
                properties.OrganizationInfo,
                properties.PreventTokenReplays,
                properties.ProxyTrustTokenLifetime,
                properties.RequireSignedSamlRequests,
                properties.SamlMessageDeliveryWindow,
                properties.SigningCertRevocationCheck,
                properties.SignSamlAuthnRequests,
                properties.SsoLifetime,
                out errorDescription);
        }

        /// <summary>
        /// Set-ADFSProperties - current command
        /// Microsoft recommend: Set-ADFSProperties –AutoCertificateRollover $false
        /// Set-ADFSProperties -EnableExtendedProtection $false
        /// </summary>
        public static void SetProperties(List<Uri> acceptableIdentifier, string addProxyAuthorizationRules, string artifactDbConnection, List<Uri> authenticationContextOrder, Boolean autoCertificateRollover, Int32 certificateCriticalThreshold, Int32 certificateDuration,Int32 certificateGenerationThreshold,Int32 certificatePromotionThreshold,Int32 certificateRolloverInterval,Int32 certificateThresholdMinutesMultiplier, Microsoft.IdentityServer.PowerShell.Resources.ContactPerson contactPerson,string encryptionCertRevocationCheck,string extendedProtectionTokenCheck,string federationPassiveAddress,string hostName,Int32 httpPort,Int32 httpsPort,
            Uri identifier,
            List<string> logLevel,Int32 monitoringInterval,Int32 netTcpPort,Boolean ntlmOnlySupportedClientAtProxy,Microsoft.IdentityServer.PowerShell.Resources.Organization organizationInfo,
            Nullable<Boolean> preventTokenReplays,
            Int32 proxyTrustTokenLifetime,Nullable<Boolean> requireSignedSamlRequests,Int32 samlMessageDeliveryWindow,string signingCertRevocationCheck,Nullable<Boolean> signSamlAuthnRequests,Int32 ssoLifetime,
            out String errorDescription
        )
        {
            // Properties have no target key, so unlike the trust updates every parameter here is
            // optional. A null result or an error from Get runs no Set command.
            Properties current = GetProperties(out errorDescription);
            // current is null unless exactly one properties object came back, and a non-null
            // errorDescription means the read reported a problem.
            if ((current == null) || (errorDescription != null))
                return;

            using (var runspace = PsHelper.CreateRunspace(new[] { PsSnapInNames.ADFS2 }))
            {
                // Starts empty because Set-ADFSProperties has no target key; anything in it is a
                // real change.
                var _parameters = new Dictionary<string, object>();
                // List fields are compared with PsHelper.ComparesTo instead of !=, so equality is
                // decided by that helper rather than by reference.
                if (!PsHelper.ComparesTo(current.AcceptableIdentifiers, acceptableIdentifier))
                {
                    // Sent as an array; a null list stays null and is dropped.
                    AddParameter(_parameters, "AcceptableIdentifier", acceptableIdentifier != null ? acceptableIdentifier.ToArray() : null);
                }
                if (current.AddProxyAuthorizationRules != addProxyAuthorizationRules)
                {
                    AddParameter(_parameters, "AddProxyAuthorizationRules", addProxyAuthorizationRules);
                }
                if (current.ArtifactDbConnection != artifactDbConnection)
                {
                    AddParameter(_parameters, "ArtifactDbConnection", artifactDbConnection);
                }
                if (!PsHelper.ComparesTo(current.AuthenticationContextOrder, authenticationContextOrder))
                {
                    // AuthenticationContextOrder is passed as the List itself.
                    AddParameter(_parameters, "AuthenticationContextOrder", authenticationContextOrder);
                }
                // Value-type fields compare by value and are sent whenever they differ. For
                // example, current HttpPort 80 with httpPort 0 sends HttpPort 0, so a default 0 on
                // the input overwrites the setting.
                if (current.AutoCertificateRollover != autoCertificateRollover)
                {
                    AddParameter(_parameters, "AutoCertificateRollover", autoCertificateRollover);
                }
                if (current.CertificateCriticalThreshold != certificateCriticalThreshold)
                {
                    AddParameter(_parameters, "CertificateCriticalThreshold", certificateCriticalThreshold);
                }
                if (current.CertificateDuration != certificateDuration)
                {
                    AddParameter(_parameters, "CertificateDuration", certificateDuration);
                }
                if (current.CertificateGenerationThreshold != certificateGenerationThreshold)
                {
                    AddParameter(_parameters, "CertificateGenerationThreshold", certificateGenerationThreshold);
                }
                if (current.CertificatePromotionThreshold != certificatePromotionThreshold)
                {
                    AddParameter(_parameters, "CertificatePromotionThreshold", certificatePromotionThreshold);
                }
                if (current.CertificateRolloverInterval != certificateRolloverInterval)
                {
                    AddParameter(_parameters, "CertificateRolloverInterval", certificateRolloverInterval);
                }
                if (current.CertificateThresholdMinutesMultiplier != certificateThresholdMinutesMultiplier)
                {
                    AddParameter(_parameters, "CertificateThresholdMinutesMultiplier", certificateThresholdMinutesMultiplier);
                }
                // The object sent is current.ContactPerson, after
                // PropetiesMapper.CopyPropertiesFrom has been called with it and the requested
                // contactPerson; the requested object is never sent itself.
                if (!PsHelper.ComparesTo(current.ContactPerson, contactPerson))
                {
                    PropetiesMapper.CopyPropertiesFrom(current.ContactPerson, contactPerson);
                    AddParameter(_parameters, "ContactPerson", current.ContactPerson);
                }
                if (current.EncryptionCertRevocationCheck != encryptionCertRevocationCheck)
                {
                    AddParameter(_parameters, "EncryptionCertRevocationCheck", encryptionCertRevocationCheck);
                }
                if (current.ExtendedProtectionTokenCheck != extendedProtectionTokenCheck)
                {
                    AddParameter(_parameters, "ExtendedProtectionTokenCheck", extendedProtectionTokenCheck);
                }
                if (current.FederationPassiveAddress != federationPassiveAddress)
                {
                    AddParameter(_parameters, "FederationPassiveAddress", federationPassiveAddress);
                }
                if (current.HostName != hostName)
                {
                    AddParameter(_parameters, "HostName", hostName);
                }
                if (current.HttpPort != httpPort)
                {
                    AddParameter(_parameters, "HttpPort", httpPort);
                }
                if (current.HttpsPort != httpsPort)
                {
                    AddParameter(_parameters, "HttpsPort", httpsPort);
                }
                // Uri overloads != to compare by value, so two Uri instances for the same address
                // count as equal and send nothing.
                if (current.Identifier != identifier)
                {
                    AddParameter(_parameters, "Identifier", identifier);
                }
                if (!PsHelper.ComparesTo(current.LogLevel, logLevel))
                {
                    // Log levels go as an array; a null list is dropped.
                    AddParameter(_parameters, "LogLevel", logLevel != null ? logLevel.ToArray() : null);
                }
                if (current.MonitoringInterval != monitoringInterval)
                {
                    AddParameter(_parameters, "MonitoringInterval", monitoringInterval);
                }
                if (current.NetTcpPort != netTcpPort)
                {
                    AddParameter(_parameters, "NetTcpPort", netTcpPort);
                }
                if (current.NtlmOnlySupportedClientAtProxy != ntlmOnlySupportedClientAtProxy)
                {
                    AddParameter(_parameters, "NtlmOnlySupportedClientAtProxy", ntlmOnlySupportedClientAtProxy);
                }

                // Same pattern as ContactPerson: current.OrganizationInfo is passed to
                // CopyPropertiesFrom with the requested value and is then the object sent.
                if (!PsHelper.ComparesTo(current.OrganizationInfo, organizationInfo))
                {
                    PropetiesMapper.CopyPropertiesFrom(current.OrganizationInfo, organizationInfo);
                    AddParameter(_parameters, "OrganizationInfo", current.OrganizationInfo);
                }

                // Nullable comparison: null versus false counts as a change, but a null new value
                // is still dropped by AddParameter.
                if (current.PreventTokenReplays != preventTokenReplays)
                {
                    AddParameter(_parameters, "PreventTokenReplays", preventTokenReplays);
                }
                if (current.ProxyTrustTokenLifetime != proxyTrustTokenLifetime)
                {
                    AddParameter(_parameters, "ProxyTrustTokenLifetime", proxyTrustTokenLifetime);
                }
                if (current.RequireSignedSamlRequests != requireSignedSamlRequests)
                {
                    AddParameter(_parameters, "RequireSignedSamlRequests", requireSignedSamlRequests);
                }
                if (current.SamlMessageDeliveryWindow != samlMessageDeliveryWindow)
                {
                    AddParameter(_parameters, "SamlMessageDeliveryWindow", samlMessageDeliveryWindow);
                }
                if (current.SigningCertRevocationCheck != signingCertRevocationCheck)
                {
                    AddParameter(_parameters, "SigningCertRevocationCheck", signingCertRevocationCheck);
                }
                if (current.SignSamlAuthnRequests != signSamlAuthnRequests)
                {
                    AddParameter(_parameters, "SignSamlAuthnRequests", signSamlAuthnRequests);
                }
                if (current.SsoLifetime != ssoLifetime)
                {
                    AddParameter(_parameters, "SsoLifetime", ssoLifetime);
                }

                // Any entry at all means something changed, since no key parameter was added
                // first.
                if (_parameters.Count > 0)
                {
                    var _parameterNames = new List<string>();
                    var _parameterValues = new List<object>();
                    foreach (var _item in _parameters.Keys)
                    {
                        _parameterNames.Add(_item);
                        _parameterValues.Add(_parameters[_item]);
                    }
                    var _psParams = PsHelper.CreateParameters(_parameterNames.ToArray(), _parameterValues.ToArray());
                    // Sends only the changed properties.
                    PsHelper.InvokeCommand(runspace, "Set-ADFSProperties", _psParams, out errorDescription);
                }
                else
                {
                    // With no change, errorDescription is set explicitly; it was already null from
                    // the read, which is the only way to reach this point, so callers see null as
                    // success.
                    errorDescription = null;
                }
            }
        }
        #endregion Properties

        #region private method
        /// <summary>
        /// Adds name and value only when the value is non-null, so an omitted parameter leaves the
        /// cmdlet's existing value untouched. Dictionary.Add throws ArgumentException on a
        /// duplicate name, so each name may be added only once per dictionary: adding "Name" after
        /// an initializer that already holds "Name" throws.
        /// </summary>
        private static void AddParameter(IDictionary<string, object> list, string name, object value)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            // A boxed Nullable without a value is null here and is skipped, while a boxed false or
            // 0 is not.
            if (value != null)
            {
                list.Add(name, value);
            }
        }

        /// <summary>
        /// With addNull false this behaves like the two-argument overload. With true, a null is
        /// stored too, so the cmdlet receives that parameter as $null, which is how
        /// EncryptionCertificate and WSFedEndpoint get cleared.
        /// </summary>
        private static void AddParameter(IDictionary<string, object> list, string name, object value, bool addNull)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            if (value != null || addNull)
            {
                list.Add(name, value);
            }
        }
        #endregion private method

        /// <summary>
        /// Splits claim-rule text into blocks with GetRules and turns each non-empty block into a
        /// ClaimRuleExt, numbered in text order. Every call also fetches all claim descriptions
        /// from the service and passes them to each rule.
        /// </summary>
        public static List<ClaimRuleExt> ParseClaimRuleLanguageExt(string claimRules, out bool success)
        {
            success = false;
            var listReturn = new List<ClaimRuleExt>();
            // Null, empty or whitespace-only text gives success true and an empty list without
            // calling the service.
            if (claimRules == null || string.IsNullOrEmpty(claimRules.Trim()))
            {
                success = true;
                return listReturn;
            }

            var counter = 0;
            // Each element of rules is one StringBuilder per blank-line-separated block of the
            // text.
            var rules = PsAdfs2.GetRules(claimRules, out success);
            var errorDescription = string.Empty;
            // Runs Get-ADFSClaimDescription in its own runspace; the result list is shared by
            // every rule built below.
            var claimDescriptions = new List<ClaimDescription>(PsAdfs2.GetClaimDescription(out errorDescription));

            // A reported error becomes an ApplicationFailedException whose message has the error
            // text appended directly, so success is never set true in that case.
            if (!string.IsNullOrEmpty(errorDescription))
            {
                throw new ApplicationFailedException("Unable to retreive ClaimDescription list from the Federation Configuration" + errorDescription);
            }

            // Empty builders, which come from extra blank lines, are skipped. For example,
            // builders "r1", "", "r2" give Order 1 and Order 2, with no gap.
            foreach (var ruleString in rules.Where(ruleString => (ruleString.Length > 0)))
            {
                counter++;
                // Order starts at 1. UniqueId is a new random Guid, so parsing the same text twice
                // gives the same Order values but different UniqueIds.
                var rule = new ClaimRuleExt(ruleString) { Order = counter, UniqueId = Guid.NewGuid() }.Instantiate(claimDescriptions);
                listReturn.Add(rule);

            }
            // Reached only after every rule has been built; an exception from the constructor or
            // Instantiate leaves success false.
            success = true;
            return listReturn;
        }

        /// <summary>
        /// Splits rule text into StringBuilders, starting a new one at the first line and at each
        /// empty line. Null input gives an empty list with success false.
        /// </summary>
        public static List<StringBuilder> GetRules(string claimRules, out bool success)
        {
            success = false;
            var listReturn = new List<StringBuilder>();
            if (claimRules == null)
                return listReturn;
            try
            {
                // Environment.NewLine is used as the split pattern, so text must use the
                // platform's line separator: on Windows, lines separated only by "\n" stay in one
                // piece.
                var lines = Regex.Split(claimRules, Environment.NewLine);
                bool isFirst = true;
                StringBuilder ruleString = new StringBuilder();
                foreach (var line in lines)
                {
                    if (line == null)
                        continue;

                    // Trace for lines "A", "B", "", "C": "A" opens the first builder and is
                    // appended, "B" is appended, "" opens a second builder without being appended,
                    // and "C" goes into it, giving "A\nB\n" and "C\n".
                    if (line == string.Empty || isFirst)
                    {
                        ruleString = new StringBuilder();
                        // The builder is added to the list before it is filled, so the list entry
                        // sees every line appended later.
                        listReturn.Add(ruleString);
                        // Only the first line is appended here; a blank line starts a new builder
                        // but is not itself kept, and two blank lines in a row leave an empty
                        // builder.
                        if (isFirst)
                            ruleString.AppendLine(line);
                    }
                    else
                    {
                        ruleString.AppendLine(line);
                    }
                    // Cleared after the first line, so later lines only start a new builder when
                    // they are empty.
                    isFirst = false;
                }
                // Set only when the loop finishes; if an exception occurs, the catch turns it into
                // false and the builders made so far are still returned.
                success = true;
            }
            catch (Exception)
            {
                success = false;
            }
            return listReturn;
        }

        /// <summary>
        /// This method is a CMD version of -> Microsoft.IdentityServer.ClaimsPolicy.Language.TokenSerializer.ParseClaimRuleLanguage(String) 
        /// that unfortunatly was accessable in the powershell interface.
        /// The current implementation does not support organization of claims into rule groups.
        /// </summary>
        /// <param name="claimRules">A list of rules in the claim rule language. (This can be a list of claim rules and rule groups).</param>
        /// <returns>A .NET object contining the contents of the claim rule to be passed to PowerShell.</returns>
        /// <param name="success">Boolean indicating true if parsing was succesful</param>
        public static List<ClaimRule> ParseClaimRuleLanguage(string claimRules, out bool success)
        {
            // Parses rule text line by line into ClaimRule objects with template, name, condition
            // and issuance parts. Null input gives an empty list with success false.
            success = false;
            var listReturn = new List<ClaimRule>();
            if (claimRules == null)
                return listReturn;
            try
            {
                // Same platform newline split as GetRules.
                var lines = Regex.Split(claimRules, Environment.NewLine);
                bool isFirst = true;
                ClaimRule rule = new ClaimRule();
                foreach (var line in lines)
                {
                    if (line == null)
                        continue;

                    // A new rule is started on the first line and on each empty line; a rule is
                    // only kept once its issuance line is reached, so a block without one is
                    // dropped.
                    if (line == string.Empty || isFirst)
                    {
                        rule = new ClaimRule();
                    }
                    // Takes the text between the first and last double quote: @RuleTemplate = "X"
                    // gives X. A tag line with no quotes makes Substring get length -1 and throw
                    // ArgumentOutOfRangeException, which the catch turns into success false.
                    if (line.StartsWith("@RuleTemplate"))
                    {
                        rule.RuleTemplate = line.Substring(line.IndexOf('"') + 1, line.LastIndexOf('"') - line.IndexOf('"') - 1);
                    }
                    if (line.StartsWith("@RuleName"))
                    {
                        // Same quote extraction for the rule name, with the same failure when the
                        // quotes are missing.
                        rule.RuleName = line.Substring(line.IndexOf('"') + 1, line.LastIndexOf('"') - line.IndexOf('"') - 1);
                    }
                    // A condition line starts with "c" or " && c" and contains ":[". Several such
                    // lines are joined with the newline, so "c1:[...]" followed by " && c2:[...]"
                    // becomes one two-line condition.
                    if ((line.StartsWith("c") && line.IndexOf(":[") > -1) || (line.StartsWith(" && c") && line.IndexOf(":[") > -1))
                    {
                        if (String.IsNullOrEmpty(rule.RuleCondition))
                            rule.RuleCondition = line;
                        else
                            rule.RuleCondition = rule.RuleCondition + Environment.NewLine + line;
                    }
                    // The issuance line must start with a space before "=>", and the rule is added
                    // to the list at that moment. A "=>" at the very start of a line is not
                    // recognised.
                    if (line.StartsWith(" => "))
                    {
                        rule.IssuanceStatement = line;
                        listReturn.Add(rule);
                    }
                    // Cleared after the first line so only empty lines start later rules.
                    isFirst = false;
                }
                // Reached only when every line was handled without an exception.
                success = true;
            }
            catch (Exception)
            {
                // Rules added before the failing line stay in the returned list, so callers must
                // check success rather than rely on an empty list.
                success = false;
            }
            return listReturn;
        }


    }
}
