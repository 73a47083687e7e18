using System;
using System.Collections.Generic;
using System.Data;
using System.DirectoryServices;
using System.Security.Principal;
using System.Text;

using ActiveDs;
using SYSATRO.LoggingToolBox;

namespace SYSATRO.ADToolBox
{
    /// <summary>
    /// This class contains rich functionality to help developers quickly implement .NET applications
    /// interacting with Active Directory and LDAP directory services.
    /// Most of the functionality provided by this class supports both local and cross domain queries.
    /// </summary>
    public static class LDAPHelper
    {
        private static ADToolBoxConfiguration _Configuration;

        static LDAPHelper()
        {
            // The configuration is loaded once per process, in the static constructor, and every
            // overload without an explicit entry uses its default entry. If loading throws, every
            // later use of LDAPHelper fails with a TypeInitializationException.
            _Configuration = ADToolBoxConfiguration.GetConfiguration();
        }


        /// <summary>
        /// Method for validating if an LDAP object exist in the defined ADToolBox configuration
        /// </summary>
        /// <param name="objectDistinguishedName">The distinguished name of the LDAP object</param>
        /// <returns>True or False if the object exist in the directory</returns>
        public static bool ObjectExists(string objectDistinguishedName)
        {
            return ObjectExists(objectDistinguishedName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for validating if an LDAP object exist
        /// </summary>
        /// <param name="objectDistinguishedName">The distinguished name of the LDAP object</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>True or False if the object exist in the directory</returns>
        public static bool ObjectExists(string objectDistinguishedName, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (objectDistinguishedName == null)
                throw new ArgumentNullException("objectDistinguishedName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("entry");

            // Every public method that checks existence first goes through this method. A
            // permission or connection failure therefore surfaces as "Object does not exist"
            // rather than as the underlying error.
            using (DirectoryEntry de = GetDirectoryEntryByDN(objectDistinguishedName, configurationEntry))
            {
                try
                {
                    // Reading a property forces the bind that the DirectoryEntry constructor
                    // defers. A missing object, a bad path or a failed bind all throw here, and
                    // every one of those is reported as "does not exist".
                    string distinguishedName = (string)de.Properties["distinguishedName"][0];
                    //
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Method for setting the same attribute on many LDAP children
        /// </summary>
        /// <param name="parentDistinguishedName">The parent container from where the search will start</param>
        /// <param name="ldapSearchFilter">The search filter in LDAP syntax</param>
        /// <param name="scope">The depth of the search in the hierarchy</param>
        /// <param name="attributeName">The attribute to set the new value on</param>
        /// <param name="attributeValue">The attribute value to set</param>
        /// <param name="eventHandler">Callback when the attribute gets set</param>
        /// <returns></returns>
        public static int SetAttributesOnChildren(string parentDistinguishedName, string ldapSearchFilter, SearchScope scope, string attributeName, string attributeValue, StaticLogEventHandler eventHandler)
        {
            return SetAttributesOnChildren(parentDistinguishedName, ldapSearchFilter, scope, attributeName, attributeValue, eventHandler, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for setting the same attribute on many LDAP children
        /// </summary>
        /// <param name="parentDistinguishedName">The parent container from where the search will start</param>
        /// <param name="ldapSearchFilter">The search filter in LDAP syntax</param>
        /// <param name="scope">The depth of the search in the hierarchy</param>
        /// <param name="attributeName">The attribute to set the new value on</param>
        /// <param name="attributeValue">The attribute value to set</param>
        /// <param name="eventHandler">Callback when the attribute gets set</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns></returns>
        public static int SetAttributesOnChildren(string parentDistinguishedName, string ldapSearchFilter, SearchScope scope, string attributeName, string attributeValue, StaticLogEventHandler eventHandler, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (parentDistinguishedName == null)
                throw new ArgumentNullException("parentDistinguishedName");
            //
            if (string.IsNullOrEmpty(parentDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "parentDistinguishedName");
            //
            if (ldapSearchFilter == null)
                throw new ArgumentNullException("ldapSearchFilter");
            //
            if (attributeName == null)
                throw new ArgumentNullException("attributeName");
            //
            if (eventHandler == null)
                throw new ArgumentNullException("eventHandler");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");

            using (DirectoryEntry parentDe = GetDirectoryEntryByDN(parentDistinguishedName, configurationEntry))
            {
                DirectorySearcher ds = new DirectorySearcher(parentDe,
                                                             ldapSearchFilter,
                                                             new string[] { "distinguishedName" },
                                                             scope);
                // PageSize is set to the largest value so the searcher keeps paging until every
                // match is returned, rather than stopping at the server's default page limit.
                ds.PageSize = Int32.MaxValue;
                eventHandler("Searching: " + parentDistinguishedName + " with scope: " + scope + " and filter: " + ldapSearchFilter);
                SearchResultCollection result = ds.FindAll();
                //
                int count = 0;
                // Each match is updated and committed on its own. A failure on one object is
                // reported through eventHandler and the loop goes on, so the return value counts
                // only the objects that committed, and earlier commits are not undone.
                foreach (SearchResult sr in result)
                {
                    DirectoryEntry de;
                    try
                    {
                        de = sr.GetDirectoryEntry();
                        try
                        {
                            eventHandler("Setting attribute: " + attributeName + " on: " + de.Path + " to value: " + attributeValue);
                            // Assigning Value replaces all existing values of the attribute with
                            // this single string.
                            de.Properties[attributeName].Value = attributeValue;
                            de.CommitChanges();
                        }
                        finally
                        {
                            // de is always assigned by this point; the check only guards the
                            // Dispose call.
                            if (de != null)
                                de.Dispose();
                        }
                        // The count is only incremented after CommitChanges succeeds; an exception
                        // skips it.
                        count++;
                    }
                    catch (Exception ex)
                    {
                        eventHandler("Error updating object: " + sr.Path + ": " + ex.Message);
                    }
                }
                result.Dispose();
                ds.Dispose();
                //
                return count;
            }
        }

        /// <summary>
        /// Method for setting attributes on a distinguished name in the configured entry
        /// </summary>
        /// <param name="attributeNameArray">Name of attribute</param>
        /// <param name="attributeValueArray">Value af attribute</param>
        public static void SetAttributesOnObject(string[] attributeNameArray, object[] attributeValueArray)
        {
            SetAttributesOnObject(attributeNameArray, attributeValueArray, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for setting attributes on a distinguished name in the configured entry
        /// </summary>
        /// <param name="attributeNameArray">The LDAP attribute name in a string array</param>
        /// <param name="attributeValueArray">The LDAP attribute value in a object array or null if no value is specified</param>
        /// <param name="configurationEntry">The default configuration entry or a forced configuration entry</param>
        public static void SetAttributesOnObject(string[] attributeNameArray, object[] attributeValueArray, ADToolBoxConfigurationEntry configurationEntry)
        {
            // The overloads without a DN act on the configured DomainRoot, so these calls change
            // attributes on the domain object itself.
            SetAttributesOnObject(configurationEntry.DomainRoot, attributeNameArray, attributeValueArray, configurationEntry);
        }

        /// <summary>
        /// Method for setting attributes on a distinguished name in the name specified in the parameter
        /// </summary>
        /// <param name="objectDistinguishedName">The Distinguished name of the LDAP object</param>
        /// <param name="attributeNameArray">Name of attribute</param>
        /// <param name="attributeValueArray">Value af attribute</param>
        public static void SetAttributesOnObject(string objectDistinguishedName, string[] attributeNameArray, object[] attributeValueArray)
        {
            SetAttributesOnObject(objectDistinguishedName, attributeNameArray, attributeValueArray, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for setting attributes on a distinguished name in the name specified in the parameter
        /// </summary>
        /// <param name="objectDistinguishedName">The distinguished name of the LDAP object</param>
        /// <param name="attributeNameArray">The LDAP attribute name in a string array</param>
        /// <param name="attributeValueArray">The LDAP attribute value in a object array or null if no value is specified</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        public static void SetAttributesOnObject(string objectDistinguishedName, string[] attributeNameArray, object[] attributeValueArray, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (objectDistinguishedName == null)
                throw new ArgumentNullException("objectDistinguishedName");
            //
            if (attributeNameArray == null)
                throw new ArgumentNullException("attributeNameArray");
            //
            if (attributeNameArray.Length < 1)
                throw new ArgumentException("Parameter cannot be empty", "attributeNameArray");
            //
            if (attributeValueArray == null)
                throw new ArgumentNullException("attributeValueArray");
            //
            if (attributeValueArray.Length < 1)
                throw new ArgumentException("Parameter cannot be empty", "attributeValueArray");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(objectDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + objectDistinguishedName);
            //
            int count = 0;
            // Names and values are paired by position, so attributeValueArray[i] goes to
            // attributeNameArray[i]. The value array must be at least as long as the name array,
            // or indexing past its end throws.
            foreach (string attributeName in attributeNameArray)
            {
                // Each attribute gets its own entry and its own commit. If a later attribute
                // fails, the earlier ones stay written and the ApplicationException names the
                // attribute that failed.
                try
                {
                    using (DirectoryEntry de = GetDirectoryEntryByDN(objectDistinguishedName, configurationEntry))
                    {
                        object value = attributeValueArray[count++];
                        //
                        de.Properties[attributeName].Clear();
                        // Clearing first, then adding only a non-empty value, means a null value
                        // or one whose ToString is empty removes the attribute entirely instead of
                        // writing an empty value.
                        if ((value != null) &&
                            !string.IsNullOrEmpty(value.ToString()))
                            de.Properties[attributeName].Add(value);
                        //
                        de.CommitChanges();
                    }
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("This attribute cannot be set: " + attributeName + ". Details: " + ex.ToString(), ex);
                }
            }
        }

        /// <summary>
        /// Method for getting an attribute with a single string value
        /// </summary>
        /// <param name="attributeName">The LDAP attribute name to get a single string of</param>
        /// <returns>Returns a single string from the attribute if it exist</returns>
        public static string GetSingleStringAttributeOnObject(string attributeName)
        {
            return GetSingleStringAttributeOnObject(attributeName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for getting an attribute with a single string value
        /// </summary>
        /// <param name="attributeName">The LDAP attribute name to get a single string of</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>Returns a single string from the attribute if it exist</returns>
        public static string GetSingleStringAttributeOnObject(string attributeName, ADToolBoxConfigurationEntry configurationEntry)
        {
            // Reads from DomainRoot. The entry is dereferenced before any null check, so a null
            // entry throws NullReferenceException here rather than ArgumentNullException.
            return GetSingleStringAttributeOnObject(configurationEntry.DomainRoot, attributeName, configurationEntry);
        }

        /// <summary>
        /// Method for getting an attribute with a single string value
        /// </summary>
        /// <param name="objectDistinguishedName">The Object that contains the attribute to get</param>
        /// <param name="attributeName">The LDAP attribute name to get a single string of</param>
        /// <returns>Returns a single string from the attribute if it exist</returns>
        public static string GetSingleStringAttributeOnObject(string objectDistinguishedName, string attributeName)
        {
            return GetSingleStringAttributeOnObject(objectDistinguishedName, attributeName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for getting an attribute with a single string value
        /// </summary>
        /// <param name="objectDistinguishedName">The Object that contains the attribute to get</param>
        /// <param name="attributeName">The LDAP attribute name to get a single string of</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>Returns a single string from the attribute if it exist</returns>
        public static string GetSingleStringAttributeOnObject(string objectDistinguishedName, string attributeName, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (objectDistinguishedName == null)
                throw new ArgumentNullException("objectDistinguishedName");
            //
            if (attributeName == null)
                throw new ArgumentNullException("attributeName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(objectDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + objectDistinguishedName);
            //
            object[] attributeValues = GetAttributesOnObject(objectDistinguishedName, new string[] { attributeName }, configurationEntry);
            // This only returns null when the result length is not 1, and with a one-name request
            // it is always 1. A missing attribute gives null through the optional lookup. A
            // multi-valued attribute comes back as object[], and the string cast throws.
            if (attributeValues.Length != 1)
                return null;
            else
                return (string)attributeValues[0];
        }

        /// <summary>
        /// Get a list of attributes and its values from a distinguished name (DC root level)
        /// </summary>
        /// <param name="attributeNameArray">The LDAP attributes to get from the directory for this object (inclusive)</param>
        /// <returns>Returns a list of attributes and its values from a distinguished name (DC root level)</returns>
        public static object[] GetAttributesOnObject(string[] attributeNameArray)
        {
            return GetAttributesOnObject(attributeNameArray, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Get a list of attributes and its values from a distinguished name (DC root level)
        /// </summary>
        /// <param name="attributeNameArray">The LDAP attributes to get from the directory for this object (inclusive)</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>Returns a list of attributes and its values from a distinguished name (DC root level)</returns>
        public static object[] GetAttributesOnObject(string[] attributeNameArray, ADToolBoxConfigurationEntry configurationEntry)
        {
            return GetAttributesOnObject(configurationEntry.DomainRoot, attributeNameArray, configurationEntry);
        }

        /// <summary>
        /// Get a list of attributes and its values from a distinguished name
        /// </summary>
        /// <param name="objectDistinguishedName">The distinguished name of LDAP object</param>
        /// <param name="attributeNameArray">The LDAP attributes to get from the directory for this object (inclusive)</param>
        /// <returns>Returns a list of attributes and its values from a distinguished name</returns>
        public static object[] GetAttributesOnObject(string objectDistinguishedName, string[] attributeNameArray)
        {
            return GetAttributesOnObject(objectDistinguishedName, LDAPSearchFilters.AllObjects, attributeNameArray, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Get a list of attributes and its values from a distinguished name
        /// </summary>
        /// <param name="objectDistinguishedName">The distinguished name of LDAP object</param>
        /// <param name="attributeNameArray">The LDAP attributes to get from the directory for this object (inclusive)</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>Returns a list of attributes and its values from a distinguished name</returns>
        public static object[] GetAttributesOnObject(string objectDistinguishedName, string[] attributeNameArray, ADToolBoxConfigurationEntry configurationEntry)
        {
            return GetAttributesOnObject(objectDistinguishedName, LDAPSearchFilters.AllObjects, attributeNameArray, configurationEntry);
        }

        /// <summary>
        /// Get a list of attributes and its values from a distinguished name
        /// </summary>
        /// <param name="objectDistinguishedName">The distinguished name of LDAP object</param>
        /// <param name="ldapFilter">The LDAP filter to apply to retrievd distinguished names</param>
        /// <param name="attributeNameArray">The LDAP attributes to get from the directory for this object (inclusive)</param>
        /// <returns>Returns a list of attributes and its values from a distinguished name</returns>
        public static object[] GetAttributesOnObject(string objectDistinguishedName, string ldapFilter, string[] attributeNameArray)
        {
            return GetAttributesOnObject(objectDistinguishedName, ldapFilter, attributeNameArray, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Get a list of attributes and its values from a distinguished name
        /// </summary>
        /// <param name="objectDistinguishedName">The distinguished name of LDAP object</param>
        /// <param name="ldapFilter">The LDAP filter to apply to retrievd distinguished names</param>
        /// <param name="attributeNameArray">The LDAP attributes to get from the directory for this object (inclusive)</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>Returns a list of attributes and its values from a distinguished name</returns>
        public static object[] GetAttributesOnObject(string objectDistinguishedName, string ldapFilter, string[] attributeNameArray, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (objectDistinguishedName == null)
                throw new ArgumentNullException("objectDistinguishedName");
            //
            if (string.IsNullOrEmpty(objectDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "objectDistinguishedName");
            //
            if (ldapFilter == null)
                throw new ArgumentNullException("ldapFilter");
            //
            if (string.IsNullOrEmpty(ldapFilter))
                throw new ArgumentException("Parameter cannot be empty", "ldapFilter");
            //
            if (attributeNameArray == null)
                throw new ArgumentNullException("attributeNameArray");
            //
            if (attributeNameArray.Length < 1)
                throw new ArgumentException("Parameter cannot be empty", "attributeNameArray");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(objectDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + objectDistinguishedName);
            //
            SearchResult searchResult = SearchContainerForOne(objectDistinguishedName,
                                                              ldapFilter,
                                                              SearchScope.Base,
                                                              configurationEntry,
                                                              attributeNameArray);
            // The object is already known to exist, so a null result here means the filter did not
            // match it. For example, asking with the AllUsers filter for a group's DN ends up
            // here.
            if (searchResult == null)
                throw new ApplicationException("Object must exist: " + objectDistinguishedName);
            //
            object[] values = new object[attributeNameArray.Length];
            int count = 0;
            foreach (string attributeName in attributeNameArray)
            {
                // Each value is read as optional. A missing attribute yields null in its slot, a
                // single value yields the value itself, and several values yield an object[], all
                // in the same order as attributeNameArray.
                values[count++] = GetSinglePropertyFromResultProperties(searchResult.Properties, attributeName, true);
            }
            //
            return values;
        }

        /// <summary>
        /// Deletes an LDAP object in the domain root entry
        /// </summary>
        /// <param name="objectDistinguishedName">The name of the object to delete</param>
        public static void DeleteObject(string objectDistinguishedName)
        {
            DeleteObject(objectDistinguishedName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Deletes an LDAP object in the domain root entry
        /// </summary>
        /// <param name="objectDistinguishedName">The name of the object to delete</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        public static void DeleteObject(string objectDistinguishedName, ADToolBoxConfigurationEntry configurationEntry)
        {
            // The default overload deletes the whole tree with no per-round-trip limit.
            DeleteObject(objectDistinguishedName, Int32.MaxValue, configurationEntry);
        }

        /// <summary>
        /// Deletes an LDAP object in the domain root entry
        /// </summary>
        /// <param name="objectDistinguishedName">The name of the object to delete</param>
        /// <param name="pageSize">The number of objects deleted in one go</param>
        public static void DeleteObject(string objectDistinguishedName, int pageSize)
        {
            DeleteObject(objectDistinguishedName, pageSize, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Deletes an LDAP object in the domain root entry
        /// </summary>
        /// <param name="objectDistinguishedName">The name of the object to delete</param>
        /// <param name="pageSize">The number of objects deleted in one go</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        public static void DeleteObject(string objectDistinguishedName, int pageSize, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (objectDistinguishedName == null)
                throw new ArgumentNullException("objectDistinguishedName");
            //
            if (string.IsNullOrEmpty(objectDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "objectDistinguishedName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(objectDistinguishedName, configurationEntry))
                throw new ApplicationException("Container does not exist: " + objectDistinguishedName);
            //
            using (DirectoryEntry adPath = GetDirectoryEntryByDN(objectDistinguishedName, configurationEntry))
            {
                // pageSize limits how many objects DeleteTree handles per round trip. The default
                // overload passes Int32.MaxValue, meaning no practical limit.
                adPath.Options.PageSize = pageSize;
                // DeleteTree removes the object together with everything beneath it, so deleting
                // an OU or container also deletes all its children.
                adPath.DeleteTree();
                adPath.CommitChanges();
            }
        }

        /// <summary>
        /// Move an LDAP object to another directory location
        /// </summary>
        /// <param name="currentDn">The current Distinguished name of the object to move</param>
        /// <param name="newDn">The new Distinguished name of the object to move</param>
        public static void MoveObject(string currentDn, string newDn)
        {
            MoveObject(currentDn, newDn, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Move an LDAP object to another directory location
        /// </summary>
        /// <param name="objectDistinguishedName">The Distinguished name of the object to move</param>
        /// <param name="newParentDistinguishedName">The Distinguished name of the new parent (container) to move the object to</param>
        /// <param name="configurationEntry">The default configuration entry or a forced configuration entry</param>
        public static void MoveObject(string objectDistinguishedName, string newParentDistinguishedName, ADToolBoxConfigurationEntry configurationEntry)
        {
            // No null check comes first here; a null DN reaches ObjectExists, which throws
            // ArgumentNullException.
            if (!ObjectExists(objectDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + objectDistinguishedName);
            //
            if (!ObjectExists(newParentDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + newParentDistinguishedName);
            //
            using (DirectoryEntry currentObject = GetDirectoryEntryByDN(objectDistinguishedName, configurationEntry))
            {
                using (DirectoryEntry newParent = GetDirectoryEntryByDN(newParentDistinguishedName, configurationEntry))
                {
                    // Keeping currentObject.Name keeps the same relative name, for example
                    // "CN=jdoe", under the new parent. The move fails if the new parent already
                    // holds a child with that name.
                    currentObject.MoveTo(newParent, currentObject.Name);
                }
            }
        }

        /// <summary>
        /// Gets the complete security desciptor of a DistinguishedName
        /// </summary>
        /// <param name="objectDistinguishedName">The object that has the acl</param>
        /// <returns>The acl</returns>
        public static ActiveDirectorySecurity GetSecurityDescriptor(string objectDistinguishedName)
        {
            return GetSecurityDescriptor(objectDistinguishedName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Gets the complete security desciptor of a DistinguishedName
        /// </summary>
        /// <param name="objectDistinguishedName">The object that has the acl</param>
        /// <param name="configurationEntry">The default configuration entry or a forced configuration entry</param>
        /// <returns>Returns the acl</returns>
        public static ActiveDirectorySecurity GetSecurityDescriptor(string objectDistinguishedName, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (objectDistinguishedName == null)
                throw new ArgumentNullException("objectDistinguishedName");
            //
            if (string.IsNullOrEmpty(objectDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "objectDistinguishedName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(objectDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + objectDistinguishedName);
            //
            using (DirectoryEntry de = GetDirectoryEntryByDN(objectDistinguishedName, configurationEntry))
            {
                //
                // Enforce "Return security information along with object."
                IADsObjectOptions options = (IADsObjectOptions)de.NativeObject;
                // The security mask is narrowed to the DACL before ObjectSecurity is read, so the
                // returned descriptor carries only access rules. The owner, group and SACL are
                // left out, and reading them would need more rights.
                options.SetOption(0x3, ADS_SECURITY_INFO_ENUM.ADS_SECURITY_INFO_DACL);
                //
                return de.ObjectSecurity;
            }
        }

        /// <summary>
        /// Saves the security desciptor to a object
        /// </summary>
        /// <param name="objectDistinguishedName">The object that has the changed acl</param>
        /// <param name="security">The acl to save</param>
        public static void SaveSecurityDescriptor(string objectDistinguishedName, ActiveDirectorySecurity security)
        {
            SaveSecurityDescriptor(objectDistinguishedName, security, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Saves the security desciptor to a object
        /// </summary>
        /// <param name="objectDistinguishedName">The object that has the changed acl</param>
        /// <param name="security">The acl to save</param>
        /// <param name="configurationEntry">The default configuration entry or a forced configuration entry</param>
        public static void SaveSecurityDescriptor(string objectDistinguishedName, ActiveDirectorySecurity security, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (objectDistinguishedName == null)
                throw new ArgumentNullException("objectDistinguishedName");
            //
            if (string.IsNullOrEmpty(objectDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "objectDistinguishedName");
            //
            if (security == null)
                throw new ArgumentNullException("security");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(objectDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + objectDistinguishedName);
            //
            byte[] sd = security.GetSecurityDescriptorBinaryForm();
            using (DirectoryEntry de = GetDirectoryEntryByDN(objectDistinguishedName, configurationEntry))
            {
                IADsObjectOptions options = (IADsObjectOptions)de.NativeObject;
                // The same DACL-only mask must be set before the write. Without it, writing
                // ntSecurityDescriptor would also try to write the owner, group and SACL parts,
                // which this descriptor did not read.
                options.SetOption(0x3, ADS_SECURITY_INFO_ENUM.ADS_SECURITY_INFO_DACL);
                //
                // The descriptor is written as its binary form, boxed as an object. The object is
                // read again here rather than reusing the one GetSecurityDescriptor opened,
                // because that entry was disposed after the read.
                de.Properties["ntSecurityDescriptor"].Value = sd;
                //
                de.CommitChanges();
            }
        }

        /// <summary>
        /// Gets the security identifier SID from an object in AD
        /// </summary>
        /// <param name="objectDistinguishedName">The object that has the SID</param>
        /// <returns>The security identifier</returns>
        public static SecurityIdentifier GetSecurityIdentifier(string objectDistinguishedName)
        {
            return GetSecurityIdentifier(objectDistinguishedName, _Configuration.GetDefaultEntry());
        } 

        /// <summary>
        /// Gets the security identifier SID from an object in AD
        /// </summary>
        /// <param name="objectDistinguishedName">The object that has the SID</param>
        /// <param name="configurationEntry">The default configuration entry or a forced configuration entry</param>
        /// <returns>Returns the security identifier</returns>
        public static SecurityIdentifier GetSecurityIdentifier(string objectDistinguishedName, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (objectDistinguishedName == null)
                throw new ArgumentNullException("objectDistinguishedName");
            //
            if (string.IsNullOrEmpty(objectDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "objectDistinguishedName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(objectDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + objectDistinguishedName);
            //
            object[] objectSIDAttribute = GetAttributesOnObject(objectDistinguishedName,
                                                                new string[] { "objectSid" },
                                                                configurationEntry);
            // A null value means the object has no objectSid attribute at all, for example an OU,
            // which has no security identifier.
            if (objectSIDAttribute[0] == null)
                throw new ApplicationException("Object contains no SID: " + objectDistinguishedName);
            //
            byte[] bytes = (byte[]) objectSIDAttribute[0];
            // objectSid is read back as raw bytes, and the binary SID starts at offset 0.
            SecurityIdentifier id = new SecurityIdentifier(bytes, 0);
            //
            return id;
        }

        /// <summary>
        /// Disables access-control list inheritance
        /// </summary>
        /// <param name="objectDistinguishedName">The object that has the acl</param>
        /// <param name="copyExistingInheritedSecurity">True to copy the existing inherited security or false to not</param>
        public static void DisablePermissionInheritanceSettings(string objectDistinguishedName, bool copyExistingInheritedSecurity)
        {
            DisablePermissionInheritanceSettings(objectDistinguishedName, copyExistingInheritedSecurity, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Disables access-control list inheritance
        /// </summary>
        /// <param name="objectDistinguishedName">The object that has the acl</param>
        /// <param name="copyExistingInheritedSecurity">True to copy the existing inherited security or false to not</param>
        /// <param name="configurationEntry">The default configuration entry or a forced configuration entry</param>
        public static void DisablePermissionInheritanceSettings(string objectDistinguishedName, bool copyExistingInheritedSecurity, ADToolBoxConfigurationEntry configurationEntry)
        {
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(objectDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + objectDistinguishedName);
            //
            ActiveDirectorySecurity security = GetSecurityDescriptor(objectDistinguishedName, configurationEntry);
            // A null descriptor is rejected before the protection flag is changed, so nothing is
            // saved for such an object.
            if (security == null)
                throw new ApplicationException("Object contains no security descriptor: " + objectDistinguishedName);
            //
            security.SetAccessRuleProtection(true, copyExistingInheritedSecurity);
            // The change only takes effect once the descriptor is saved; SetAccessRuleProtection
            // alone only alters the in-memory copy.
            SaveSecurityDescriptor(objectDistinguishedName, security, configurationEntry);
        }

        /// <summary>
        /// Enables access-control list inheritance
        /// </summary>
        /// <param name="objectDistinguishedName">The object that has the acl</param>
        public static void EnablePermissionInheritanceSettings(string objectDistinguishedName)
        {
            EnablePermissionInheritanceSettings(objectDistinguishedName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Enables access-control list inheritance
        /// </summary>
        /// <param name="objectDistinguishedName">The object that has the acl</param>
        /// <param name="configurationEntry">The default configuration entry or a forced configuration entry</param>
        public static void EnablePermissionInheritanceSettings(string objectDistinguishedName, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (objectDistinguishedName == null)
                throw new ArgumentNullException("objectDistinguishedName");
            //
            if (string.IsNullOrEmpty(objectDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "objectDistinguishedName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(objectDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + objectDistinguishedName);
            //
            ActiveDirectorySecurity security = GetSecurityDescriptor(objectDistinguishedName, configurationEntry);
            if (security == null)
                throw new ApplicationException("Object contains no security descriptor: " + objectDistinguishedName);
            //
            security.SetAccessRuleProtection(false, false);
            SaveSecurityDescriptor(objectDistinguishedName, security, configurationEntry);
        }

        /// <summary>
        /// Check if an object has an ACE entry
        /// </summary>
        /// <param name="objectDistinguishedName">The object that has the acl</param>
        /// <param name="ruleToCheck">the acl</param>
        /// <returns>True if the active directory access rule exist in the object otherwise false</returns>
        public static bool ObjectHasActiveDirectoryAccessRule(string objectDistinguishedName, ActiveDirectoryAccessRule ruleToCheck)
        {
            return ObjectHasActiveDirectoryAccessRule(objectDistinguishedName, ruleToCheck, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Check if an object has an ACE entry
        /// </summary>
        /// <param name="objectDistinguishedName">The object that has the acl</param>
        /// <param name="ruleToCheck">the acl</param>
        /// <param name="configurationEntry">The default configuration entry or a forced configuration entry</param>
        /// <returns>True if the active directory access rule exist in the object otherwise false</returns>
        public static bool ObjectHasActiveDirectoryAccessRule(string objectDistinguishedName, ActiveDirectoryAccessRule ruleToCheck, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (ruleToCheck == null)
                throw new ArgumentNullException("ruleToCheck");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(objectDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + objectDistinguishedName);
            //
            ActiveDirectorySecurity security = GetSecurityDescriptor(objectDistinguishedName, configurationEntry);
            if (security == null)
                throw new ApplicationException("Object has no security descriptor: " + objectDistinguishedName);
            //
            SecurityIdentifier referenceSecurityIdentifier = ruleToCheck.IdentityReference as SecurityIdentifier;
            // Only SID identities can be compared, because the descriptor's rules are read below
            // as SecurityIdentifier. A rule built from an NTAccount name is rejected here rather
            // than quietly compared as unequal.
            if (referenceSecurityIdentifier == null)
                throw new ApplicationException("ActiveDirectoryAccessRule IdentityReference must be a SecurityIdentifier");
            string referenceSIDString = referenceSecurityIdentifier.ToString();
            // Only explicit rules are checked: includeExplicit is true and includeInherited is
            // false, so a matching rule that comes only through inheritance returns false.
            foreach (ActiveDirectoryAccessRule rule in security.GetAccessRules(true,
                                                                               false,
                                                                               typeof(SecurityIdentifier)))
            {
                SecurityIdentifier sid = rule.IdentityReference as SecurityIdentifier;
                if (sid != null)
                {
                    string sidString = sid.ToString();
                    //
                    int compare = string.Compare(sidString, referenceSIDString, StringComparison.InvariantCultureIgnoreCase);
                    if (compare == 0)
                    {
                        // SID exist in the security descriptor
                        if ((ruleToCheck.ActiveDirectoryRights == rule.ActiveDirectoryRights) &&
                            (ruleToCheck.ObjectType == rule.ObjectType) &&
                            (ruleToCheck.InheritedObjectType == rule.InheritedObjectType) &&
                            (ruleToCheck.InheritanceType == rule.InheritanceType) &&
                            (ruleToCheck.AccessControlType == rule.AccessControlType))
                            return true;
                    }
                }
            }
            //
            return false;
        }

        /// <summary>
        /// Method for validating and correcting the provided samaccountname to make it safe
        /// </summary>
        /// <param name="sAmAccountName">The sAMAccountName to validate and correct</param>
        /// <returns>A corrected sAMAccountName safe for use</returns>
        public static string MakeSamAccountNameSafe(string sAmAccountName)
        {
            if (sAmAccountName == null)
                throw new ArgumentNullException("sAMAccountName");
            //
            if (string.IsNullOrEmpty(sAmAccountName))
                throw new ArgumentException("Parameter cannot be empty", "sAMAccountName");
            //
            string[] illegalSamAccountNameChars = { "\"", "\\", "/", "[",
                                                    "]", ":", "|", "<",
                                                    ">", "+", "=", ";",
                                                    "?", ",", "*"
                                                  };
            // Each illegal character becomes an underscore, so the length is unchanged. For
            // example, "a/b:c" becomes "a_b_c". Characters outside this list pass through
            // unchanged.
            foreach (string illegalChar in illegalSamAccountNameChars)
                sAmAccountName = sAmAccountName.Replace(illegalChar, "_");
            //
            return sAmAccountName;
        }

        /// <summary>
        /// Method for validating if an sAMAccountName exist in the directory
        /// </summary>
        /// <param name="sAmAccountName">The sAMAccountName to validate</param>
        /// <returns>True if the found sAMAccountName exist otherwise false</returns>
        public static bool SamAccountNameExists(string sAmAccountName)
        {
            return SamAccountNameExists(sAmAccountName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for validating if an sAMAccountName exist
        /// </summary>
        /// <param name="sAmAccountName">The sAMAccountName to validate</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>True if the found sAMAccountName exist otherwise false</returns>
        public static bool SamAccountNameExists(string sAmAccountName, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (sAmAccountName == null)
                throw new ArgumentNullException("sAmAccountName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            string filter = string.Format("(&{0}({1}={2}))", LDAPSearchFilters.AllObjects, "sAMAccountName", EscapeLdapFilterValue(sAmAccountName));
            //
            SearchResultCollection collection = SearchContainerForAll(configurationEntry.DomainRoot,
                                                                      filter,
                                                                      SearchScope.Subtree,
                                                                      configurationEntry,
                                                                      "sAMAccountName");
            //
            using (collection)
            {
                if ((collection != null) &&
                    (collection.Count > 0))
                    return true;
            }
            //
            return false;
        }

        /// <summary>
        /// Method for checking if UPN login is enabled in the configured domain
        /// </summary>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>True if UPN login is enabled otherwise false</returns>
        public static bool UPNLogin(ADToolBoxConfigurationEntry configurationEntry)
        {
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry", "Parameter cannot be null");
            // With impersonation no user name is configured, and no user has an empty UPN.
            if (string.IsNullOrEmpty(configurationEntry.UserName))
                return false;
            //
            string filter = string.Format("(&{0}({1}={2}))", LDAPSearchFilters.AllUsers, "userPrincipalName", EscapeLdapFilterValue(configurationEntry.UserName));
            //
            List<User> users = GetUsersInContainer(configurationEntry.DomainRoot, filter, SearchScope.Subtree, configurationEntry);
            // Any number of matching users, even more than one, counts as enabled.
            if (users.Count < 1)
                return false;
            //
            return true;
        }


        #region Other Objects (sAMAccountName) related

        /// <summary>
        /// Method for validating if an sAMAccountName exist in the directory
        /// </summary>
        /// <param name="userName">The sAMAccountName to validate</param>
        /// <returns>True if the found sAMAccountName exist otherwise false</returns>
        public static bool UserExist(string userName)
        {
            return UserExist(userName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for validating if an sAMAccountName exist in the directory
        /// </summary>
        /// <param name="userName">The sAMAccountName to validate</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>True if the found sAMAccountName exist otherwise false</returns>
        public static bool UserExist(string userName, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (userName == null)
                throw new ArgumentNullException("userName");
            //
            if (string.IsNullOrEmpty(userName))
                throw new ArgumentException("Parameter cannot be empty", "userName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            string filter = string.Format("(&{0}({1}={2}))", LDAPSearchFilters.AllUsers, "sAMAccountName", EscapeLdapFilterValue(userName));
            //
            SearchResultCollection collection = SearchContainerForAll(configurationEntry.DomainRoot,
                                                                      filter,
                                                                      SearchScope.Subtree,
                                                                      configurationEntry,
                                                                      "sAMAccountName");
            //
            using (collection)
            {
                return collection.Count > 0;
            }
        }

        /// <summary>
        /// Method for retrieving a user from a distinguished name
        /// </summary>
        /// <param name="distinguishedName">The distinguished name of the entry to extract</param>
        /// <returns>The user containing sAMAccountname and optional added custom attributes</returns>
        public static User GetUserByDistinguishedName(string distinguishedName)
        {
            return GetUserByDistinguishedName(distinguishedName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for retrieving a user from a distinguished name
        /// </summary>
        /// <param name="distinguishedName">The distinguished name of the entry to extract</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>The user containing sAMAccountname and optional added custom attributes</returns>
        public static User GetUserByDistinguishedName(string distinguishedName, ADToolBoxConfigurationEntry configurationEntry)
        {
            return GetUserByDistinguishedName(distinguishedName, null, configurationEntry);
        }

        /// <summary>
        /// Method for retrieving a user from a distinguished name
        /// </summary>
        /// <param name="distinguishedName">The distinguished name of the entry to extract</param>
        /// <param name="customAttributes">Any custom attributes to be included in the User object</param>
        /// <returns>The user containing sAMAccountname and optional added custom attributes</returns>
        public static User GetUserByDistinguishedName(string distinguishedName, string[] customAttributes)
        {
            return GetUserByDistinguishedName(distinguishedName, customAttributes, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for retrieving a user from a distinguished name
        /// </summary>
        /// <param name="distinguishedName">The distinguished name of the entry to extract</param>
        /// <param name="customAttributes">Any custom attributes to be included in the User object</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>The user containing sAMAccountname and optional added custom attributes</returns>
        public static User GetUserByDistinguishedName(string distinguishedName, string[] customAttributes, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (distinguishedName == null)
                throw new ArgumentNullException("distinguishedName");
            //
            if (string.IsNullOrEmpty(distinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "distinguishedName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(distinguishedName, configurationEntry))
                throw new ApplicationException("User does not exist: " + distinguishedName);
            //
            customAttributes = AddIfMissing(customAttributes, "distinguishedName");
            customAttributes = AddIfMissing(customAttributes, "sAMAccountName");
            //
            SearchResult result = SearchContainerForOne(distinguishedName,
                                                        LDAPSearchFilters.AllUsers,
                                                        SearchScope.Base,
                                                        configurationEntry,
                                                        customAttributes);
            if (result == null)
                return null;
            //
            User returnUser = new User();
            // These two reads are not optional, so a user without a sAMAccountName raises an
            // ApplicationException instead of returning a partly filled User.
            returnUser.DistinguishedName = GetSingleStringPropertyFromResultProperties(result.Properties, "distinguishedName", false);
            returnUser.SAMAccountName = GetSingleStringPropertyFromResultProperties(result.Properties, "sAMAccountName", false);
            // customAttributes already holds the two forced names, so the Attributes dictionary
            // always contains distinguishedName and sAMAccountName as well.
            GetCustomAttributes(result.Properties, returnUser, customAttributes);
            //
            return returnUser;
        }

        /// <summary>
        /// Method for getting zero to many users from a search expression in a search domain
        /// </summary>
        /// <param name="ldapSearchFilter">The search expression to search in the search domain</param>
        /// <param name="searchScope">The depth of the search in the hierarchy</param>
        /// <param name="customAttributes">Optional attributes for retrieval (that is not sAMAccountname)</param>
        /// <returns>zero to many users from a search expression in a search domain</returns>
        public static List<User> GetUsersInContainer(string ldapSearchFilter, SearchScope searchScope, params string[] customAttributes)
        {
            return GetUsersInContainer(ldapSearchFilter, searchScope, _Configuration.GetDefaultEntry(), customAttributes);
        }

        /// <summary>
        /// Method for getting zero to many users from a search expression in a search domain
        /// </summary>
        /// <param name="ldapSearchFilter">The search expression to search in the search domain</param>
        /// <param name="searchScope">The depth of the search in the hierarchy</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <param name="customAttributes">Optional attributes for retrieval (that is not sAMAccountname)</param>
        /// <returns>zero to many users from a search expression in a search domain</returns>
        public static List<User> GetUsersInContainer(string ldapSearchFilter, SearchScope searchScope, ADToolBoxConfigurationEntry configurationEntry, params string[] customAttributes)
        {
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            return GetUsersInContainer(configurationEntry.DomainRoot, ldapSearchFilter, searchScope, configurationEntry, customAttributes);
        }

        /// <summary>
        /// Method for getting zero to many users from a root expression and a search expression in a service domain
        /// </summary>
        /// <param name="containerDistinguishedName">Search from container</param>
        /// <param name="ldapSearchFilter">The search expression to search in the search domain</param>
        /// <param name="searchScope">The depth of the search in the hierarchy</param>
        /// <param name="customAttributes">Optional attributes for retrieval (that is not sAMAccountname)</param>
        /// <returns>zero to many users from a root expression and a search expression in a service domain</returns>
        public static List<User> GetUsersInContainer(string containerDistinguishedName, string ldapSearchFilter, SearchScope searchScope, params string[] customAttributes)
        {
            return GetUsersInContainer(containerDistinguishedName, ldapSearchFilter, searchScope, _Configuration.GetDefaultEntry(), customAttributes);
        }

        /// <summary>
        /// Method for getting zero to many users from a root expression and a search expression in a service domain
        /// </summary>
        /// <param name="containerDistinguishedName">Search from container</param>
        /// <param name="ldapSearchFilter">The search expression to search in the search domain</param>
        /// <param name="searchScope">The depth of the search in the hierarchy</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <param name="customAttributes">Optional attributes for retrieval (that is not sAMAccountname)</param>
        /// <returns>zero to many users from a root expression and a search expression in a service domain</returns>
        public static List<User> GetUsersInContainer(string containerDistinguishedName, string ldapSearchFilter, SearchScope searchScope, ADToolBoxConfigurationEntry configurationEntry, params string[] customAttributes)
        {
            if (containerDistinguishedName == null)
                throw new ArgumentNullException("containerDistinguishedName");
            //
            if (string.IsNullOrEmpty(containerDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "containerDistinguishedName");
            //
            if (ldapSearchFilter == null)
                throw new ArgumentNullException("ldapSearchFilter");
            //
            if (string.IsNullOrEmpty(ldapSearchFilter))
                throw new ArgumentException("Parameter cannot be empty", "ldapSearchFilter");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(containerDistinguishedName, configurationEntry))
                throw new ApplicationException("Container does not exist: " + containerDistinguishedName);
            //
            customAttributes = AddIfMissing(customAttributes, "distinguishedName");
            customAttributes = AddIfMissing(customAttributes, "sAMAccountName");
            //
            SearchResultCollection collection = SearchContainerForAll(containerDistinguishedName,
                                                                      ldapSearchFilter,
                                                                      searchScope,
                                                                      configurationEntry,
                                                                      customAttributes);
            List<User> returnUsers = new List<User>();
            // Every match becomes a User. A match that is not a user but passes a caller-supplied
            // filter must still carry a single distinguishedName and sAMAccountName value, or the
            // reads below throw and stop the whole list.
            using (collection)
            {
                foreach (SearchResult result in collection)
                {
                    User user = new User();
                    user.DistinguishedName = GetSingleStringPropertyFromResultProperties(result.Properties, "distinguishedName", false);
                    user.SAMAccountName = GetSingleStringPropertyFromResultProperties(result.Properties, "sAMAccountName", false);
                    GetCustomAttributes(result.Properties, user, customAttributes);
                    //
                    returnUsers.Add(user);
                }
            }
            //
            return returnUsers;
        }

        /// <summary>
        /// Method for creating a new user in LDAP
        /// </summary>
        /// <param name="containerDistinguishedName">Container to create user in</param>
        /// <param name="sAMAccountName">The user name</param>
        /// <returns>The distinguished name of the new user</returns>
        public static string CreateUser(string containerDistinguishedName, string sAMAccountName)
        {
            return CreateUser(containerDistinguishedName, sAMAccountName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for creating a new user in LDAP
        /// </summary>
        /// <param name="containerDistinguishedName">Container to create user in</param>
        /// <param name="sAMAccountName">The user name</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>The distinguished name of the new user</returns>
        public static string CreateUser(string containerDistinguishedName, string sAMAccountName, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (containerDistinguishedName == null)
                throw new ArgumentNullException("containerDistinguishedName");
            //
            if (string.IsNullOrEmpty(containerDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "containerDistinguishedName");
            //
            if (sAMAccountName == null)
                throw new ArgumentNullException("sAMAccountName");
            //
            if (string.IsNullOrEmpty(sAMAccountName))
                throw new ArgumentException("Parameter cannot be empty", "sAMAccountName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(containerDistinguishedName, configurationEntry))
                throw new ApplicationException("Container does not exist: " + containerDistinguishedName);
            //
            if (sAMAccountName.StartsWith("CN=", StringComparison.InvariantCultureIgnoreCase))
                throw new ApplicationException("Invalid sAMAccountName: " + sAMAccountName);
            //
            using (DirectoryEntry containerEntry = GetDirectoryEntryByDN(containerDistinguishedName, configurationEntry))
            {
                // The relative name is built from the sAMAccountName, so the new DN is
                // "CN=<name>,<container>".
                using (DirectoryEntry adNewUser = containerEntry.Children.Add("CN=" + sAMAccountName, LDAPObjectClassNames.User))
                {
                    adNewUser.Properties["sAMAccountName"].Value = sAMAccountName;
                    // The first commit creates the object on the server. distinguishedName is a
                    // server-assigned value, so it can only be read after this commit.
                    adNewUser.CommitChanges();
                    //
                    string distinguishedName = (string)adNewUser.Properties["distinguishedName"].Value;
                    //
                    return distinguishedName;
                }
            }
        }

        /// <summary>
        /// Method for setting a password on a user distinguished name in the configured entry
        /// </summary>
        /// <param name="userDistinguishedName">The user that will get the password</param>
        /// <param name="password">The password to set on user</param>
        public static void SetPasswordOnUser(string userDistinguishedName, string password)
        {
            SetPasswordOnUser(userDistinguishedName, password, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for setting a password on a user distinguished name in the configured entry
        /// </summary>
        /// <param name="userDistinguishedName">The user that will get the password</param>
        /// <param name="password">The password to set on user</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        public static void SetPasswordOnUser(string userDistinguishedName, string password, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (userDistinguishedName == null)
                throw new ArgumentNullException("userDistinguishedName");
            //
            if (string.IsNullOrEmpty(userDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "userDistinguishedName");
            //
            if (password == null)
                throw new ArgumentNullException("password");
            //
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("Parameter cannot be empty", "password");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(userDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + userDistinguishedName);
            //
            using (DirectoryEntry de = GetDirectoryEntryByDN(userDistinguishedName, configurationEntry))
            {
                // SetPassword is an administrative reset through the native ADSI user object. It
                // does not need the old password, and it generally fails if the bind is not over a
                // secure connection.
                de.Invoke("SetPassword", new object[] { password });
                de.CommitChanges();
            }
        }

        /// <summary>
        /// Method for replacing a password on a distinguished name in the configured entry
        /// </summary>
        /// <param name="userDistinguishedName">The user that will get the password</param>
        /// <param name="oldPassword">The old password</param>
        /// <param name="newPassword">The new password</param>
        public static void ChangePasswordOnUser(string userDistinguishedName, string oldPassword, string newPassword)
        {
            ChangePasswordOnUser(userDistinguishedName, oldPassword, newPassword, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for replacing a password on a distinguished name in the configured entry
        /// </summary>
        /// <param name="userDistinguishedName">The user that will get the password</param>
        /// <param name="oldPassword">The old password</param>
        /// <param name="newPassword">The new password</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        public static void ChangePasswordOnUser(string userDistinguishedName, string oldPassword, string newPassword, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (userDistinguishedName == null)
                throw new ArgumentNullException("userDistinguishedName");
            //
            if (string.IsNullOrEmpty(userDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "userDistinguishedName");
            //
            if (newPassword == null)
                throw new ArgumentNullException("newPassword");
            //
            if (string.IsNullOrEmpty(newPassword))
                throw new ArgumentException("Parameter cannot be empty", "newPassword");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(userDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + userDistinguishedName);
            //
            using (DirectoryEntry de = GetDirectoryEntryByDN(userDistinguishedName, configurationEntry))
            {
                // ChangePassword requires the current password, and checks the new one against the
                // domain password policy just as an interactive change would. oldPassword is not
                // validated here, so null or empty is passed through to ADSI.
                de.Invoke("ChangePassword", new object[] { oldPassword, newPassword });
                de.CommitChanges();
            }
        }
        #endregion


        #region Organization Unit (OU) related
        
        /// <summary>
        /// Method for retrieving an OU from a distinguished name
        /// </summary>
        /// <param name="ouDistinguishedName">The distinguished name of the entry to extract</param>
        /// <returns>The OU containing the ou name and optional added custom attributes</returns>
        public static OU GetOUByDistinguishedName(string ouDistinguishedName)
        {
            return GetOUByDistinguishedName(ouDistinguishedName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for retrieving an OU from a distinguished name
        /// </summary>
        /// <param name="ouDistinguishedName">The distinguished name of the entry to extract</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>The OU containing the ou name and optional added custom attributes</returns>
        public static OU GetOUByDistinguishedName(string ouDistinguishedName, ADToolBoxConfigurationEntry configurationEntry)
        {
            return GetOUByDistinguishedName(ouDistinguishedName, null, configurationEntry);
        }

        /// <summary>
        /// Method for retrieving an OU from a distinguished name
        /// </summary>
        /// <param name="ouDistinguishedName">The distinguished name of the entry to extract</param>
        /// <param name="customAttributes">Any custom attributes to be included in the OU object</param>
        /// <returns>The OU containing the ou name and optional added custom attributes</returns>
        public static OU GetOUByDistinguishedName(string ouDistinguishedName, string[] customAttributes)
        {
            return GetOUByDistinguishedName(ouDistinguishedName, customAttributes, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for retrieving an OU from a distinguished name
        /// </summary>
        /// <param name="ouDistinguishedName">The distinguished name of the entry to extract</param>
        /// <param name="customAttributes">Any custom attributes to be included in the OU object</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>The OU containing the ou name and optional added custom attributes</returns>
        public static OU GetOUByDistinguishedName(string ouDistinguishedName, string[] customAttributes, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (ouDistinguishedName == null)
                throw new ArgumentNullException("ouDistinguishedName");
            //
            if (string.IsNullOrEmpty(ouDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "ouDistinguishedName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(ouDistinguishedName, configurationEntry))
                throw new ApplicationException("Container does not exist: " + ouDistinguishedName);
            //
            customAttributes = AddIfMissing(customAttributes, "distinguishedName");
            customAttributes = AddIfMissing(customAttributes, "ou");
            //
            SearchResult result = SearchContainerForOne(ouDistinguishedName,
                                                        LDAPSearchFilters.AllOUs,
                                                        SearchScope.Base,
                                                        configurationEntry,
                                                        customAttributes);
            if (result == null)
                return null;
            //
            OU returnOU = new OU();
            returnOU.DistinguishedName = GetSingleStringPropertyFromResultProperties(result.Properties, "distinguishedName", false);
            returnOU.OUName = GetSingleStringPropertyFromResultProperties(result.Properties, "ou", false);
            GetCustomAttributes(result.Properties, returnOU, customAttributes);
            //
            return returnOU;
        }

        /// <summary>
        /// Method for getting zero to many OU's from a search expression in a search domain
        /// </summary>
        /// <param name="ldapSearchFilter">The search expression to search in the search domain</param>
        /// <param name="searchScope">The depth of the search in the hierarchy</param>
        /// <param name="customAttributes">Optional attributes for retrieval (that is not ou)</param>
        /// <returns>zero to many OU's from a search expression in a search domain</returns>
        public static List<OU> GetOUsInContainer(string ldapSearchFilter, SearchScope searchScope, params string[] customAttributes)
        {
            return GetOUsInContainer(ldapSearchFilter, searchScope, _Configuration.GetDefaultEntry(), customAttributes);
        }

        /// <summary>
        /// Method for getting zero to many OU's from a search expression in a search domain
        /// </summary>
        /// <param name="ldapSearchFilter">The search expression to search in the search domain</param>
        /// <param name="searchScope">The depth of the search in the hierarchy</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <param name="customAttributes">Optional attributes for retrieval (that is not ou)</param>
        /// <returns>zero to many OU's from a search expression in a search domain</returns>
        public static List<OU> GetOUsInContainer(string ldapSearchFilter, SearchScope searchScope, ADToolBoxConfigurationEntry configurationEntry, params string[] customAttributes)
        {
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            return GetOUsInContainer(configurationEntry.DomainRoot, ldapSearchFilter, searchScope, configurationEntry, customAttributes);
        }

        /// <summary>
        /// Method for getting zero to many OU's from a root expression and a search expression in a service domain
        /// </summary>
        /// <param name="containerDistinguishedName">Search from container</param>
        /// <param name="ldapSearchFilter">The search expression to search in the search domain</param>
        /// <param name="searchScope">The depth of the search in the hierarchy</param>
        /// <param name="customAttributes">Optional attributes for retrieval (that is not ou)</param>
        /// <returns>zero to many OU's from a root expression and a search expression in a service domain</returns>
        public static List<OU> GetOUsInContainer(string containerDistinguishedName, string ldapSearchFilter, SearchScope searchScope, params string[] customAttributes)
        {
            return GetOUsInContainer(containerDistinguishedName, ldapSearchFilter, searchScope, _Configuration.GetDefaultEntry(), customAttributes);
        }

        /// <summary>
        /// Method for getting zero to many OU's from a root expression and a search expression in a service domain
        /// </summary>
        /// <param name="containerDistinguishedName">Search from container</param>
        /// <param name="ldapSearchFilter">The search expression to search in the search domain</param>
        /// <param name="searchScope">The depth of the search in the hierarchy</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <param name="customAttributes">Optional attributes for retrieval (that is not ou)</param>
        /// <returns>zero to many OU's from a root expression and a search expression in a service domain</returns>
        public static List<OU> GetOUsInContainer(string containerDistinguishedName, string ldapSearchFilter, SearchScope searchScope, ADToolBoxConfigurationEntry configurationEntry, params string[] customAttributes)
        {
            if (containerDistinguishedName == null)
                throw new ArgumentNullException("containerDistinguishedName");
            //
            if (string.IsNullOrEmpty(containerDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "containerDistinguishedName");
            //
            if (ldapSearchFilter == null)
                throw new ArgumentNullException("ldapSearchFilter");
            //
            if (string.IsNullOrEmpty(ldapSearchFilter))
                throw new ArgumentException("Parameter cannot be empty", "ldapSearchFilter");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(containerDistinguishedName, configurationEntry))
                throw new ApplicationException("Container does not exist: " + containerDistinguishedName);
            //
            customAttributes = AddIfMissing(customAttributes, "distinguishedName");
            customAttributes = AddIfMissing(customAttributes, "ou");
            //
            SearchResultCollection collection = SearchContainerForAll(containerDistinguishedName,
                                                                      ldapSearchFilter,
                                                                      searchScope,
                                                                      configurationEntry,
                                                                      customAttributes);
            List<OU> returnOUs = new List<OU>();
            using (collection)
            {
                foreach (SearchResult result in collection)
                {
                    OU ou = new OU();
                    ou.DistinguishedName = GetSingleStringPropertyFromResultProperties(result.Properties, "distinguishedName", false);
                    ou.OUName = GetSingleStringPropertyFromResultProperties(result.Properties, "ou", false);
                    GetCustomAttributes(result.Properties, ou, customAttributes);
                    //
                    returnOUs.Add(ou);
                }
            }
            //
            return returnOUs;
        }

        /// <summary>
        /// Method for creating a new OU in LDAP
        /// </summary>
        /// <param name="parentDistinguishedName">The parent (container) to create the OU in</param>
        /// <param name="ouName">The name of the new OU</param>
        /// <returns>The distinguished name of the new OU</returns>
        public static string CreateOU(string parentDistinguishedName, string ouName)
        {
            return CreateOU(parentDistinguishedName, ouName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for creating a new OU in LDAP
        /// </summary>
        /// <param name="parentDistinguishedName">The parent (container) to create the OU in</param>
        /// <param name="ouName">The name of the new OU</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>The distinguished name of the new OU</returns>
        public static string CreateOU(string parentDistinguishedName, string ouName, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (parentDistinguishedName == null)
                throw new ArgumentNullException("parentDistinguishedName");
            //
            if (string.IsNullOrEmpty(parentDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "parentDistinguishedName");
            //
            if (ouName == null)
                throw new ArgumentNullException("ouName");
            //
            if (string.IsNullOrEmpty(ouName))
                throw new ArgumentException("Parameter cannot be empty", "ouName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(parentDistinguishedName, configurationEntry))
                throw new ApplicationException("Container does not exist: " + parentDistinguishedName);
            //
            if (!ouName.StartsWith("OU=", StringComparison.InvariantCultureIgnoreCase))
                ouName = "OU=" + ouName;
            string ouDistinguishedName;
            using (DirectoryEntry parentEntry = GetDirectoryEntryByDN(parentDistinguishedName, configurationEntry))
            {
                using (DirectoryEntry adNewOU = parentEntry.Children.Add(ouName, LDAPObjectClassNames.OU))
                {
                    // The OU is created with no attributes besides its relative name; the commit
                    // creates it, and only then is the server-assigned distinguishedName readable.
                    adNewOU.CommitChanges();
                    //
                    ouDistinguishedName = (string)adNewOU.Properties["distinguishedName"].Value;
                }
            }
            //
            return ouDistinguishedName;
        }
        #endregion


        #region Security and distribution group related

        /// <summary>
        /// Creates a Global Security group with the sAMAccountName in specified container
        /// </summary>
        /// <param name="containerDistinguishedName">The parent (container) to create the group in</param>
        /// <param name="sAMAccountName">Name of the group</param>
        /// <returns>The distinguished name of the new group</returns>
        public static string CreateGroup(string containerDistinguishedName, string sAMAccountName)
        {
            return CreateGroup(containerDistinguishedName, sAMAccountName, GroupType.GlobalGroup | GroupType.SecurityGroup, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Creates a group with the sAMAccountName in specified container
        /// </summary>
        /// <param name="containerDistinguishedName">The parent (container) to create the group in</param>
        /// <param name="sAMAccountName">Name of the group</param>
        /// <param name="groupType">The type of group and its scope as bit flags in a enum</param>
        /// <returns>The distinguished name of the new group</returns>
        public static string CreateGroup(string containerDistinguishedName, string sAMAccountName, GroupType groupType)
        {
            return CreateGroup(containerDistinguishedName, sAMAccountName, groupType, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Creates a Global Security group with the sAMAccountName in specified container
        /// </summary>
        /// <param name="containerDistinguishedName">The parent (container) to create the group in</param>
        /// <param name="sAMAccountName">Name of the group</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>The distinguished name of the new group</returns>
        public static string CreateGroup(string containerDistinguishedName, string sAMAccountName, ADToolBoxConfigurationEntry configurationEntry)
        {
            return CreateGroup(containerDistinguishedName, sAMAccountName, GroupType.GlobalGroup | GroupType.SecurityGroup, configurationEntry);
        }

        /// <summary>
        /// Creates a group with the sAMAccountName in specified container
        /// </summary>
        /// <param name="containerDistinguishedName">The parent (container) to create the group in</param>
        /// <param name="sAMAccountName">Name of the group</param>
        /// <param name="groupType">The type of group and its scope as bit flags in a enum</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>The distinguished name of the new group</returns>
        public static string CreateGroup(string containerDistinguishedName, string sAMAccountName, GroupType groupType, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (containerDistinguishedName == null)
                throw new ArgumentNullException("containerDistinguishedName");
            //
            if (string.IsNullOrEmpty(containerDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "containerDistinguishedName");
            //
            if (sAMAccountName == null)
                throw new ArgumentNullException("sAMAccountName");
            //
            if (string.IsNullOrEmpty(sAMAccountName))
                throw new ArgumentException("Parameter cannot be empty", "sAMAccountName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (sAMAccountName.Length > 64)
                throw new ArgumentException("sAMAccountName is too long. Maximun length allowed is 64");
            //
            if (!ObjectExists(containerDistinguishedName, configurationEntry))
                throw new ApplicationException("Container does not exist: " + containerDistinguishedName);
            //
            if (sAMAccountName.StartsWith("CN=", StringComparison.InvariantCultureIgnoreCase))
                throw new ApplicationException("Invalid sAMAccountName: " + sAMAccountName);
            //
            using (DirectoryEntry containerEntry = GetDirectoryEntryByDN(containerDistinguishedName, configurationEntry))
            {
                // Same naming rule as CreateUser: the relative name is "CN=" plus the
                // sAMAccountName.
                using (DirectoryEntry adNewGroup = containerEntry.Children.Add("CN=" + sAMAccountName, LDAPObjectClassNames.Group))
                {
                    adNewGroup.Properties["sAMAccountName"].Value = sAMAccountName;
                    // groupType is a signed 32-bit attribute while the flags are declared
                    // unsigned. The double cast keeps the bit pattern, so a security flag set in
                    // the high bit becomes a negative int instead of overflowing.
                    adNewGroup.Properties["groupType"].Value = (int)(uint)groupType;
                    adNewGroup.CommitChanges();
                   
                    string distinguishedName = (string)adNewGroup.Properties["distinguishedName"].Value;
                    //
                    return distinguishedName;
                }
            }
        }

        /// <summary>
        /// Method for retrieving a group from a distinguished name
        /// </summary>
        /// <param name="groupDistinguishedName">The distinguished name of the entry to extract</param>
        /// <returns>The group containing Name and optional added custom attributes</returns>
        public static Group GetGroupByDistinguishedName(string groupDistinguishedName)
        {
            return GetGroupByDistinguishedName(groupDistinguishedName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for retrieving a group from a distinguished name
        /// </summary>
        /// <param name="groupDistinguishedName">The distinguished name of the entry to extract</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>The group containing Name and optional added custom attributes</returns>
        public static Group GetGroupByDistinguishedName(string groupDistinguishedName, ADToolBoxConfigurationEntry configurationEntry)
        {
            return GetGroupByDistinguishedName(groupDistinguishedName, null, configurationEntry);
        }

        /// <summary>
        /// Method for retrieving a group from a distinguished name
        /// </summary>
        /// <param name="groupDistinguishedName">The distinguished name of the entry to extract</param>
        /// <param name="customAttributes">Any custom attributes to be included in the Group object</param>
        /// <returns>The group containing Name and optional added custom attributes</returns>
        public static Group GetGroupByDistinguishedName(string groupDistinguishedName, string[] customAttributes)
        {
            return GetGroupByDistinguishedName(groupDistinguishedName, customAttributes, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Method for retrieving a group from a distinguished name
        /// </summary>
        /// <param name="groupDistinguishedName">The distinguished name of the entry to extract</param>
        /// <param name="customAttributes">Any custom attributes to be included in the Group object</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>The group containing Name and optional added custom attributes</returns>
        public static Group GetGroupByDistinguishedName(string groupDistinguishedName, string[] customAttributes, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (groupDistinguishedName == null)
                throw new ArgumentNullException("groupDistinguishedName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(groupDistinguishedName, configurationEntry))
                throw new ApplicationException("Group does not exist: " + groupDistinguishedName);
            //
            customAttributes = AddIfMissing(customAttributes, "distinguishedName");
            // The group name is read from cn here, while GetGroupsInContainer reads it from name.
            // Both hold the relative name, but the attribute that ends up in Attributes differs
            // between the two methods.
            customAttributes = AddIfMissing(customAttributes, "cn");
            //
            SearchResult result = SearchContainerForOne(groupDistinguishedName,
                                                        LDAPSearchFilters.AllGroups,
                                                        SearchScope.Base,
                                                        configurationEntry,
                                                        customAttributes);
            if (result == null)
                return null;
            //
            Group returnGroup = new Group();
            returnGroup.DistinguishedName = GetSingleStringPropertyFromResultProperties(result.Properties, "distinguishedName", false);
            returnGroup.Name = GetSingleStringPropertyFromResultProperties(result.Properties, "cn", false);
            GetCustomAttributes(result.Properties, returnGroup, customAttributes);
            //
            return returnGroup;
        }

        /// <summary>
        /// Method for getting zero to many groups from a search expression in a search domain
        /// </summary>
        /// <param name="ldapSearchFilter">The search expression to search in the search domain</param>
        /// <param name="searchScope">The depth of the search in the hierarchy</param>
        /// <param name="customAttributes">Optional attributes for retrieval (that is not sAMAccountname)</param>
        /// <returns>zero to many groups from a search expression in a search domain</returns>
        public static List<Group> GetGroupsInContainer(string ldapSearchFilter, SearchScope searchScope, params string[] customAttributes)
        {
            return GetGroupsInContainer(ldapSearchFilter, searchScope, _Configuration.GetDefaultEntry(), customAttributes);
        }

        /// <summary>
        /// Method for getting zero to many groups from a search expression in a search domain
        /// </summary>
        /// <param name="ldapSearchFilter">The search expression to search in the search domain</param>
        /// <param name="searchScope">The depth of the search in the hierarchy</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <param name="customAttributes">Optional attributes for retrieval (that is not sAMAccountname)</param>
        /// <returns>zero to many groups from a search expression in a search domain</returns>
        public static List<Group> GetGroupsInContainer(string ldapSearchFilter, SearchScope searchScope, ADToolBoxConfigurationEntry configurationEntry, params string[] customAttributes)
        {
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            return GetGroupsInContainer(configurationEntry.DomainRoot, ldapSearchFilter, searchScope, configurationEntry, customAttributes);
        }

        /// <summary>
        /// Method for getting zero to many groups from a root expression and a search expression in a service domain
        /// </summary>
        /// <param name="containerDistinguishedName">Search from container</param>
        /// <param name="ldapSearchFilter">The search expression to search in the search domain</param>
        /// <param name="searchScope">The depth of the search in the hierarchy</param>
        /// <param name="customAttributes">Optional attributes for retrieval (that is not sAMAccountname)</param>
        /// <returns>zero to many groups from a root expression and a search expression in a service domain</returns>
        public static List<Group> GetGroupsInContainer(string containerDistinguishedName, string ldapSearchFilter, SearchScope searchScope, params string[] customAttributes)
        {
            return GetGroupsInContainer(containerDistinguishedName, ldapSearchFilter, searchScope, _Configuration.GetDefaultEntry(), customAttributes);
        }

        /// <summary>
        /// Method for getting zero to many groups from a root expression and a search expression in a service domain
        /// </summary>
        /// <param name="containerDistinguishedName">Search from container</param>
        /// <param name="ldapSearchFilter">The search expression to search in the search domain</param>
        /// <param name="searchScope">The depth of the search in the hierarchy</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <param name="customAttributes">Optional attributes for retrieval (that is not sAMAccountname)</param>
        /// <returns>zero to many groups from a root expression and a search expression in a service domain</returns>
        public static List<Group> GetGroupsInContainer(string containerDistinguishedName, string ldapSearchFilter, SearchScope searchScope, ADToolBoxConfigurationEntry configurationEntry, params string[] customAttributes)
        {
            if (containerDistinguishedName == null)
                throw new ArgumentNullException("containerDistinguishedName");
            //
            if (string.IsNullOrEmpty(containerDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "containerDistinguishedName");
            //
            if (ldapSearchFilter == null)
                throw new ArgumentNullException("ldapSearchFilter");
            //
            if (string.IsNullOrEmpty(ldapSearchFilter))
                throw new ArgumentException("Parameter cannot be empty", "ldapSearchFilter");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(containerDistinguishedName, configurationEntry))
                throw new ApplicationException("Container does not exist: " + containerDistinguishedName);
            //
            customAttributes = AddIfMissing(customAttributes, "distinguishedName");
            // Here the Name comes from the name attribute; see GetGroupByDistinguishedName, which
            // uses cn.
            customAttributes = AddIfMissing(customAttributes, "name");
            //
            SearchResultCollection collection = SearchContainerForAll(containerDistinguishedName,
                                                                      ldapSearchFilter,
                                                                      searchScope,
                                                                      configurationEntry,
                                                                      customAttributes);
            List<Group> returnGroups = new List<Group>();
            using (collection)
            {
                foreach (SearchResult result in collection)
                {
                    Group group = new Group();
                    group.DistinguishedName = GetSingleStringPropertyFromResultProperties(result.Properties, "distinguishedName", false);
                    group.Name = GetSingleStringPropertyFromResultProperties(result.Properties, "name", false);
                    GetCustomAttributes(result.Properties, group, customAttributes);
                    //
                    returnGroups.Add(group);
                }
            }
            //
            return returnGroups;
        }

        /// <summary>
        /// Remove a user or group from a group
        /// </summary>
        /// <param name="userOrGroupToRemoveDistinguishedName">User or group to remove</param>
        /// <param name="groupToRemoveFromDistinguishedName">Group to remove user or group from</param>
        public static void RemoveUserOrGroupFromGroup(string userOrGroupToRemoveDistinguishedName,
                                                      string groupToRemoveFromDistinguishedName)
        {
            RemoveUserOrGroupFromGroup(userOrGroupToRemoveDistinguishedName, groupToRemoveFromDistinguishedName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Remove a user or group from a group
        /// </summary>
        /// <param name="userOrGroupToRemoveDistinguishedName">User or group to remove</param>
        /// <param name="groupToRemoveFromDistinguishedName">Group to remove user or group from</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        public static void RemoveUserOrGroupFromGroup(string userOrGroupToRemoveDistinguishedName,
                                                      string groupToRemoveFromDistinguishedName,
                                                      ADToolBoxConfigurationEntry configurationEntry)
        {
            if (userOrGroupToRemoveDistinguishedName == null)
                throw new ArgumentNullException("userOrGroupToRemoveDistinguishedName");
            //
            if (string.IsNullOrEmpty(userOrGroupToRemoveDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "userOrGroupToRemoveDistinguishedName");
            //
            if (groupToRemoveFromDistinguishedName == null)
                throw new ArgumentNullException("groupToRemoveFromDistinguishedName");
            //
            if (string.IsNullOrEmpty(groupToRemoveFromDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "groupToRemoveFromDistinguishedName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            using (DirectoryEntry groupEntry = GetDirectoryEntryByDN(groupToRemoveFromDistinguishedName, configurationEntry))
            {
                using (DirectoryEntry memberEntry = GetDirectoryEntryByDN(userOrGroupToRemoveDistinguishedName, configurationEntry))
                {
                    // The ADSI group Remove and Add methods take the member's full ADsPath, not
                    // its DN, which is why the member entry is opened only to read Path. No
                    // existence check is made first, so a bad DN fails inside Invoke.
                    groupEntry.Invoke("Remove", new object[] { memberEntry.Path });
                    groupEntry.CommitChanges();
                }
            }
        }

        /// <summary>
        /// Make a user or group member of a group
        /// </summary>
        /// <param name="userOrGroupDistinguishedName">User or group to make member of group</param>
        /// <param name="groupDistinguishedName">Group that is to adopt the user or group as member</param>
        public static void MakeUserOrGroupMemberOfGroup(string userOrGroupDistinguishedName,
                                                        string groupDistinguishedName)
        {
            MakeUserOrGroupMemberOfGroup(userOrGroupDistinguishedName, groupDistinguishedName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Make a user or group member of a group
        /// </summary>
        /// <param name="userOrGroupDistinguishedName">User or group to make member of group</param>
        /// <param name="groupDistinguishedName">Group that is to adopt the user or group as member</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        public static void MakeUserOrGroupMemberOfGroup(string userOrGroupDistinguishedName,
                                                        string groupDistinguishedName,
                                                        ADToolBoxConfigurationEntry configurationEntry)
        {
            if (userOrGroupDistinguishedName == null)
                throw new ArgumentNullException("userOrGroupDistinguishedName");
            //
            if (string.IsNullOrEmpty(userOrGroupDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "userOrGroupDistinguishedName");
            //
            if (groupDistinguishedName == null)
                throw new ArgumentNullException("groupDistinguishedName");
            //
            if (string.IsNullOrEmpty(groupDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "groupDistinguishedName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(userOrGroupDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + userOrGroupDistinguishedName);
            //
            if (!ObjectExists(groupDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + groupDistinguishedName);
            //
            using (DirectoryEntry groupEntry = GetDirectoryEntryByDN(groupDistinguishedName, configurationEntry))
            {
                using (DirectoryEntry memberEntry = GetDirectoryEntryByDN(userOrGroupDistinguishedName, configurationEntry))
                {
                    // The membership is added through the group's ADSI Add method with the
                    // member's ADsPath. Adding a member that is already present makes the call
                    // fail.
                    groupEntry.Invoke("Add", new object[] { memberEntry.Path });
                    groupEntry.CommitChanges();
                }
            }
        }

        /// <summary>
        /// Get a list of all members of a group. This list may contain groups, users and contacts
        /// </summary>
        /// <param name="groupDistinguishedName"></param>
        /// <returns>List of all members of a group. This list may contain groups, users and contacts</returns>
        public static string[] GetMembers(string groupDistinguishedName)
        {
            return GetMembers(groupDistinguishedName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Get a list of all members of a group. This list may contain groups, users and contacts
        /// </summary>
        /// <param name="groupDistinguishedName"></param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>List of all members of a group. This list may contain groups, users and contacts</returns>
        public static string[] GetMembers(string groupDistinguishedName,
                                          ADToolBoxConfigurationEntry configurationEntry)
        {
            if (groupDistinguishedName == null)
                throw new ArgumentNullException("groupDistinguishedName");
            //
            if (string.IsNullOrEmpty(groupDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "groupDistinguishedName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(groupDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + groupDistinguishedName);
            //
            string[] member = GetMemberOrMemberOf(groupDistinguishedName, "member", configurationEntry);
            //
            return member;
        }

        /// <summary>
        /// Get a list of both direct and indirect groups a user or group is member of
        /// </summary>
        /// <param name="objectDistinguishedName"></param>
        /// <returns>List of both direct and indirect groups a user or group is member of</returns>
        public static string[] GetMemberOf(string objectDistinguishedName)
        {
            return GetMemberOf(objectDistinguishedName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Get a list of both direct and indirect groups a user or group is member of
        /// </summary>
        /// <param name="objectDistinguishedName"></param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>List of both direct and indirect groups a user or group is member of</returns>
        public static string[] GetMemberOf(string objectDistinguishedName,
                                           ADToolBoxConfigurationEntry configurationEntry)
        {
            if (objectDistinguishedName == null)
                throw new ArgumentNullException("objectDistinguishedName");
            //
            if (string.IsNullOrEmpty(objectDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "objectDistinguishedName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(objectDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + objectDistinguishedName);
            //
            string[] memberOf = GetMemberOrMemberOf(objectDistinguishedName, "memberOf", configurationEntry);
            //
            return memberOf;
        }

        /// <summary>
        /// Removes all users and groups from a group - be careful!
        /// </summary>
        /// <param name="groupDistinguishedName">Group to remove all users and groups from</param>
        public static void RemoveAllMembersFromGroup(string groupDistinguishedName)
        {
            RemoveAllMembersFromGroup(groupDistinguishedName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Removes all users and groups from a group - be careful!
        /// </summary>
        /// <param name="groupDistinguishedName">Group to remove all users and groups from</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        public static void RemoveAllMembersFromGroup(string groupDistinguishedName,
                                                     ADToolBoxConfigurationEntry configurationEntry)
        {
            if (groupDistinguishedName == null)
                throw new ArgumentNullException("groupDistinguishedName");
            //
            if (string.IsNullOrEmpty(groupDistinguishedName))
                throw new ArgumentException("Parameter cannot be empty", "groupDistinguishedName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            if (!ObjectExists(groupDistinguishedName, configurationEntry))
                throw new ApplicationException("Object does not exist: " + groupDistinguishedName);
            //
            string[] members = GetMembers(groupDistinguishedName, configurationEntry);
            // The member list is read once and then each member is removed with its own fresh
            // entries and its own commit.
            foreach (string member in members)
            {
                try
                {
                    using (DirectoryEntry adGroup = GetDirectoryEntryByDN(groupDistinguishedName, configurationEntry))
                    {
                        using (DirectoryEntry adMember = GetDirectoryEntryByDN(member, configurationEntry))
                        {
                            adGroup.Invoke("Remove", new object[] { adMember.Path });
                            adGroup.CommitChanges();
                        }
                    }
                }
                catch
                {
                    // Left blank - purpose to continue on errors
                }
            }
        }
        #endregion


        #region Misc. methods

        /// <summary>
        /// Get a domain policy attribute
        /// </summary>
        /// <param name="attributeName">Attribute name</param>
        /// <returns>domain policy attribute</returns>
        public static object GetDomainPolicyAttribute(string attributeName)
        {
            return GetDomainPolicyAttribute(attributeName, _Configuration.GetDefaultEntry());
        }

        /// <summary>
        /// Get a domain policy attribute
        /// </summary>
        /// <param name="attributeName">Attribute name</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <returns>domain policy attribute</returns>
        public static object GetDomainPolicyAttribute(string attributeName, ADToolBoxConfigurationEntry configurationEntry)
        {
            if (attributeName == null)
                throw new ArgumentNullException("attributeName");
            //
            if (string.IsNullOrEmpty(attributeName))
                throw new ArgumentException("Parameter cannot be empty", "attributeName");
            //
            if (configurationEntry == null)
                throw new ArgumentNullException("configurationEntry");
            //
            SearchResult result = SearchContainerForOne(configurationEntry.DomainRoot,
                                                        LDAPSearchFilters.DomainPolicy,
                                                        SearchScope.Base,
                                                        configurationEntry,
                                                        attributeName);
            if (result == null)
                throw new ApplicationException("Domain policy cannot be read");
            // The value is optional: a policy attribute that is not set returns null, and a
            // multi-valued one returns object[].
            object attribute = GetSinglePropertyFromResultProperties(result.Properties, attributeName, false);
            //
            return attribute;
        }
        #endregion


        #region Internal methods

        /// <summary>
        /// Method for getting the ADToolBox configuration data
        /// </summary>
        public static ADToolBoxConfiguration Configuration
        {
            get { return _Configuration; }
        }

        /// <summary>
        /// Add attribute to attribute array if it does not already exist hence no duplicate entries occur - keep the array unique
        /// </summary>
        /// <param name="attributeArray">existing attribute array</param>
        /// <param name="attribute">attribut to add</param>
        /// <returns>a attribute array that ensure uniqueness</returns>
        private static string[] AddIfMissing(string[] attributeArray, string attribute)
        {
            // A null attribute list is treated as empty, so callers may pass null for "no custom
            // attributes".
            if (attributeArray == null)
                attributeArray = new string[] { };
            //
            int existingAttributeIndex = Array.FindIndex<string>(attributeArray,
                                                                 delegate(string existingAttribute)
                                                                 {
                                                                     // The comparison ignores case, so "CN" and "cn"
                                                                     // count as the same attribute and no duplicate key
                                                                     // later reaches the Attributes dictionary.
                                                                     int compareResult = string.Compare(existingAttribute, attribute,
                                                                                                        StringComparison.InvariantCultureIgnoreCase);
                                                                     if (compareResult == 0)
                                                                         return true;
                                                                     return false;
                                                                 });
            //
            string[] returnAttributeArray = attributeArray;
            if (existingAttributeIndex < 0)
            {
                // The attribute is appended rather than inserted, and the caller's array is never
                // modified; a new array is returned. For example, { "mail" } plus
                // "distinguishedName" gives { "mail", "distinguishedName" }.
                string[] newAttributeArray = new string[attributeArray.Length + 1];
                Array.Copy(attributeArray, newAttributeArray, attributeArray.Length);
                newAttributeArray[newAttributeArray.Length - 1] = attribute;
                returnAttributeArray = newAttributeArray;
            }
            //
            return returnAttributeArray;
        }

        /// <summary>
        /// Escapes the special characters of a value placed in an LDAP search filter
        /// </summary>
        /// <param name="value">The value to escape</param>
        /// <returns>The escaped value</returns>
        public static string EscapeLdapFilterValue(string value)
        {
            // This escapes the five characters that carry meaning inside an LDAP filter value,
            // each as a backslash followed by two hex digits. For example, "a*b" becomes "a\2ab",
            // so a user-supplied value can only match literally and cannot widen or restructure
            // the filter.
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    // The backslash must be escaped as well, otherwise a value that contains it
                    // would be read as the start of an escape sequence.
                    case '\\':
                        escaped.Append("\\5c");
                        break;
                    case '*':
                        escaped.Append("\\2a");
                        break;
                    case '(':
                        escaped.Append("\\28");
                        break;
                    case ')':
                        escaped.Append("\\29");
                        break;
                    case '\0':
                        escaped.Append("\\00");
                        break;
                    default:
                        escaped.Append(c);
                        break;
                }
            }
            //
            return escaped.ToString();
        }

        /// <summary>
        /// Method for searching zero to many records in directory
        /// </summary>
        /// <param name="containerDistinguishedName">Container to search for</param>
        /// <param name="ldapSearchFilter">Microsoft LDAP search filter syntax</param>
        /// <param name="searchScope">The depth of the search in the hierarchy</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <param name="customAttributes">Optional filtering result records to a only contain selected customAttributes</param>
        /// <returns>The records found in the search</returns>
        private static SearchResultCollection SearchContainerForAll(string containerDistinguishedName,
                                                                    string ldapSearchFilter,
                                                                    SearchScope searchScope,
                                                                    ADToolBoxConfigurationEntry configurationEntry,
                                                                    params string[] customAttributes)
        {
            // The DirectoryEntry is disposed when this method returns, but the
            // SearchResultCollection it produced is handed back to the caller. Callers enumerate
            // it afterwards and dispose it.
            using (DirectoryEntry de = GetDirectoryEntryByDN(containerDistinguishedName,
                                                             configurationEntry))
            {
                //
                // AD have a default page size value of 1000 but no direct way of turning it off like with
                // for example raw ldap using // 1.2.840.113556.1.4.319 null-controlling PageResultRequestControl.
                // The .PageSize = int.MaxValue is a very big number that actually works around the AD 1000 limit
                // hence higher values than 1000 aggressively will override and bypass the AD 1000 limit.
                // This setting have a huge impact on the preformace when getting results larger than
                // the default value (1000).
                DirectorySearcher searcher = new DirectorySearcher(de,
                                                                   ldapSearchFilter,
                                                                   customAttributes,
                                                                   searchScope);
                // The existing note explains why PageSize is set. A maintainer who lowers this
                // value changes how many results come back in one paged request, not whether
                // results are truncated.
                searcher.PageSize = Int32.MaxValue;
                //
                SearchResultCollection result = searcher.FindAll();
                //
                return result;
            }
        }

        /// <summary>
        /// Method for searching zero to one records in directory
        /// </summary>
        /// <param name="containerDistinguishedName">Container to search for</param>
        /// <param name="ldapSearchFilter">Microsoft LDAP search filter syntax</param>
        /// <param name="searchScope">The depth of the search in the hierarchy</param>
        /// <param name="configurationEntry">Explicit domain configuration entry</param>
        /// <param name="customAttributes">Optional filtering result records to a only contain selected customAttributes</param>
        /// <returns>The single record found or null if not found</returns>
        private static SearchResult SearchContainerForOne(string containerDistinguishedName,
                                                          string ldapSearchFilter,
                                                          SearchScope searchScope,
                                                          ADToolBoxConfigurationEntry configurationEntry,
                                                          params string[] customAttributes)
        {
            // Same page size rule as SearchContainerForAll. FindOne still returns at most one
            // result, and returns null when nothing matches. Callers treat that null as "not
            // found" or as an error, each in its own way.
            using (DirectoryEntry de = GetDirectoryEntryByDN(containerDistinguishedName,
                                                             configurationEntry))
            {
                //
                // AD have a default page size value of 1000 but no direct way of turning it off like with
                // for example raw ldap using // 1.2.840.113556.1.4.319 null-controlling PageResultRequestControl.
                // The .PageSize = int.MaxValue is a very big number that actually works around the AD 1000 limit
                // hence higher values than 1000 aggressively will override and bypass the AD 1000 limit.
                // This setting have a huge impact on the preformace when getting results larger than
                // the default value (1000).
                DirectorySearcher searcher = new DirectorySearcher(de,
                                                                   ldapSearchFilter,
                                                                   customAttributes,
                                                                   searchScope);
                searcher.PageSize = Int32.MaxValue;
                //
                SearchResult result = searcher.FindOne();
                //
                return result;
            }
        }

        /// <summary>
        /// Get a string array of an attribute from a DirectoryEntry property collection
        /// </summary>
        /// <param name="properties">Attribute</param>
        /// <param name="propertyName">Name of attribute</param>
        /// <param name="optional">Optional flag specifying if the content of the attribute value must be an empty string or empty array</param>
        /// <returns>a string array of an attribute from a DirectoryEntry property collection</returns>
        private static string[] GetMultiStringPropertyFromProperties(System.DirectoryServices.PropertyCollection properties, string propertyName, bool optional)
        {
            if (properties == null)
                throw new ArgumentNullException("properties");
            //
            if (propertyName == null)
                throw new ArgumentNullException("propertyName");
            //
            string[] returnStringArray = null;
            //
            PropertyValueCollection pvc = properties[propertyName];
            // An indexer lookup on a PropertyCollection normally yields a collection, possibly
            // empty, so an absent attribute usually gives an array of length 0 rather than
            // reaching this branch.
            if (pvc == null)
            {
                if (!optional)
                    throw new ApplicationException("Property: " + propertyName + " does not exist");
                return returnStringArray;
            }
            returnStringArray = new string[pvc.Count];
            int count = 0;
            foreach (object o in pvc)
            {
                string value = o as string;
                // Every value must be a non-empty string. A binary or numeric value, or an empty
                // string, throws rather than being skipped.
                if (string.IsNullOrEmpty(value))
                    throw new ApplicationException("Property value is not a string: " + o);
                returnStringArray[count++] = value;
            }
            //
            return returnStringArray;
        }

        /// <summary>
        /// Get an attribute from a DirectoryEntry property collection
        /// </summary>
        /// <param name="properties">Attribute</param>
        /// <param name="propertyName">Name of attribute</param>
        /// <param name="optional">Optional flag specifying if the content of the attribute value must be an empty string or empty array</param>
        /// <returns>an attribute from a DirectoryEntry property collection</returns>
        private static object GetSinglePropertyFromProperties(System.DirectoryServices.PropertyCollection properties, string propertyName, bool optional)
        {
            if (properties == null)
                throw new ArgumentNullException("properties");
            //
            if (propertyName == null)
                throw new ArgumentNullException("propertyName");
            //
            PropertyValueCollection pvc = properties[propertyName];
            // An absent attribute and an empty one are treated alike: null when optional,
            // otherwise an exception.
            if ((pvc == null) ||
                (pvc.Count == 0))
            {
                if (!optional)
                    throw new ApplicationException("Property: " + propertyName + " does not exist");
                return null;
            }
            //
            object returnProperty;
            // One value is returned as itself; two or more are returned as object[]. Callers must
            // check for both shapes, as GetMemberOrMemberOf does.
            if (pvc.Count == 1)
            {
                returnProperty = pvc[0];
                //
                if ((returnProperty == null) &&
                    !optional)
                    throw new ApplicationException("Property: " + propertyName + " cannot be empty");
                //
                return returnProperty;
            }
            //
            object[] returnArray = new object[pvc.Count];
            int count = 0;
            foreach (object o in pvc)
            {
                returnArray[count++] = o;
            }
            //
            return returnArray;
        }

        /// <summary>
        /// Get a string attribute from a DirectoryEntry property collection
        /// </summary>
        /// <param name="properties">Attribute</param>
        /// <param name="propertyName">Name of attribute</param>
        /// <param name="optional">Optional flag specifying if the content of the attribute value must be an empty string or null</param>
        /// <returns>a string attribute from a DirectoryEntry property collection</returns>
        private static string GetSingleStringPropertyFromProperties(System.DirectoryServices.PropertyCollection properties, string propertyName, bool optional)
        {
            if (properties == null)
                throw new ArgumentNullException("properties");
            //
            if (propertyName == null)
                throw new ArgumentNullException("propertyName");
            //
            string returnString = null;
            //
            PropertyValueCollection pvc = properties[propertyName];
            if (pvc == null)
            {
                if (!optional)
                    throw new ApplicationException("Property: " + propertyName + " does not exist");
                return returnString;
            }
            // A multi-valued attribute is not joined or truncated: it yields null when optional,
            // otherwise an exception.
            if (pvc.Count != 1)
            {
                if (!optional)
                    throw new ApplicationException("Invalid property value count: " + pvc.Count + " for property: " + propertyName);
                return returnString;
            }
            returnString = (string)pvc[0];
            if (string.IsNullOrEmpty(returnString) &&
                !optional)
                throw new ApplicationException("Property: " + propertyName + " cannot be empty");
            //
            return returnString;
        }

        /// <summary>
        /// Get a string attribute from a SearchResult property collection
        /// </summary>
        /// <param name="properties">Attribute</param>
        /// <param name="propertyName">Name of attribute</param>
        /// <param name="optional">Optional flag specifying if the content of the attribute value must be an empty string or empty array</param>
        /// <returns>a string attribute from a SearchResult property collection</returns>
        private static string GetSingleStringPropertyFromResultProperties(ResultPropertyCollection properties, string propertyName, bool optional)
        {
            if (properties == null)
                throw new ArgumentNullException("properties");
            //
            if (propertyName == null)
                throw new ArgumentNullException("propertyName");
            //
            string returnString = null;
            //
            ResultPropertyValueCollection pvc = properties[propertyName];
            if (pvc == null &&
                !optional)
                    throw new ApplicationException("Property: " + propertyName + " does not exist");
            // Exactly one value is required. A missing attribute gives a Count of 0 here, so it
            // returns null when optional and throws when not.
            if (pvc.Count != 1)
            {
                if (!optional)
                    throw new ApplicationException("Invalid property value count: " + pvc.Count + " for property: " + propertyName);
                return null;
            }
            // The cast throws for a non-string value such as a byte array, whatever the optional
            // flag says.
            returnString = (string)pvc[0];
            if (string.IsNullOrEmpty(returnString) &&
                !optional)
                throw new ApplicationException("Property: " + propertyName + " cannot be empty");
            //
            return returnString;
        }

        /// <summary>
        /// Get an attribute from a SearchResult property collection
        /// </summary>
        /// <param name="properties">Attribute</param>
        /// <param name="propertyName">Name of attribute</param>
        /// <param name="optional">Optional flag specifying if the content of the attribute value must be an empty string or empty array</param>
        /// <returns>an attribute from a SearchResult property collection</returns>
        private static object GetSinglePropertyFromResultProperties(ResultPropertyCollection properties, string propertyName, bool optional)
        {
            if (properties == null)
                throw new ArgumentNullException("properties");
            //
            if (propertyName == null)
                throw new ArgumentNullException("propertyName");
            //
            ResultPropertyValueCollection pvc = properties[propertyName];
            // Same rules as GetSinglePropertyFromProperties: empty is null or an exception
            // depending on optional, a single value is returned as-is, and several values come
            // back as object[].
            if ((pvc == null) ||
                (pvc.Count == 0))
            {
                if (!optional)
                    throw new ApplicationException("Property: " + propertyName + " does not exist");
                return null;
            }
            //
            object returnProperty;
            if (pvc.Count == 1)
            {
                returnProperty = pvc[0];
                //
                if ((returnProperty == null) &&
                    !optional)
                    throw new ApplicationException("Property: " + propertyName + " cannot be empty");
                //
                return returnProperty;
            }
            //
            object[] returnArray = new object[pvc.Count];
            int count = 0;
            foreach (object o in pvc)
            {
                returnArray[count++] = o;
            }
            //
            return returnArray;
        }

        /// <summary>
        /// Get a list of memberof or member attribute
        /// </summary>
        /// <param name="objectDistinguishedName">The object (user or group) to get from</param>
        /// <param name="memberOfMemberOf">Member att to get, either memberOf or member</param>
        /// <param name="configurationEntry">The active configuration entry</param>
        /// <returns>a list of memberof or member attribute</returns>
        private static string[] GetMemberOrMemberOf(string objectDistinguishedName, string memberOfMemberOf, ADToolBoxConfigurationEntry configurationEntry)
        {
            string[] returnMemberOrMemberOf;
            //
            object[] members = GetAttributesOnObject(objectDistinguishedName, new string[] { memberOfMemberOf }, configurationEntry);
            // GetAttributesOnObject asks for one attribute, so members[0] is null for no values, a
            // single string for one value, or object[] for several. Each shape is turned into a
            // string[] so callers always get an array, empty when there are no values.
            if (members[0] == null)
            {
                returnMemberOrMemberOf = new string[] { };
            }
            else if (members[0] is object[])
            {
                object[] array = (object[])members[0];
                returnMemberOrMemberOf =  new string[array.Length];
                // CopyTo into a string[] requires every element to be a string, and member and
                // memberOf values are read back as DN strings.
                array.CopyTo(returnMemberOrMemberOf, 0);
            }
            else
            {
                returnMemberOrMemberOf = new string[] { (string)members[0] };
            }
            //
            return returnMemberOrMemberOf;
        }

        /// <summary>
        /// Method for getting a list of attributes returned as a dictionary
        /// </summary>
        /// <param name="properties">Properties to search in</param>
        /// <param name="obj">Object that inherits from ADBaseObject to set the dictionary on</param>
        /// <param name="customAttributes">List of attributes to search for</param>
        private static void GetCustomAttributes(ResultPropertyCollection properties, ADBaseObject obj, string[] customAttributes)
        {
            if (properties == null)
                throw new ArgumentNullException("properties");
            //
            if (obj == null)
                throw new ArgumentNullException("obj");
            //
            if ((customAttributes != null) &&
                (customAttributes.Length > 0))
            {
                // Attributes is only replaced when names were requested. Otherwise the property on
                // obj is left as it was.
                obj.Attributes = new Dictionary<string, object>();
                foreach (string customAttribute in customAttributes)
                {
                    object customAttributeValue = GetSinglePropertyFromResultProperties(properties,
                                                                                        customAttribute,
                                                                                        true);
                    // Missing attributes are still added with a null value, so every requested
                    // name is present as a key. A name repeated in customAttributes would make Add
                    // throw, which AddIfMissing prevents for the forced names only.
                    obj.Attributes.Add(customAttribute, customAttributeValue);
                }
            }
        }

        /// <summary>
        /// Method for getting a directory entry object from a distinguished name 
        /// </summary>
        /// <param name="distinguishedName">The object to fetch</param>
        /// <param name="configurationEntry">The configuration as defined in the ADToolBox configuration file</param>
        /// <returns>a directory entry object from a distinguished name</returns>
        private static DirectoryEntry GetDirectoryEntryByDN(string distinguishedName, ADToolBoxConfigurationEntry configurationEntry)
        {
            // Every path built here is LDAPPath + "/" + DN. An empty DN gives the bare configured
            // path, which is the object the configuration entry itself points at.
            if (distinguishedName == null)
                throw new ArgumentNullException("distinguishedName");
            //
            DirectoryEntry de = null;
            //
            if (string.IsNullOrEmpty(distinguishedName))
            {
                // With Impersonate set, the caller's own Windows identity binds the entry.
                // Otherwise the configured user name and password bind it, so every call in this
                // class runs with whichever identity the entry selects.
                if (configurationEntry.Impersonate)
                    de = new DirectoryEntry(configurationEntry.LDAPPath);
                else
                    de = new DirectoryEntry(configurationEntry.LDAPPath,
                                            configurationEntry.UserName,
                                            configurationEntry.Password,
                                            AuthenticationTypes.Secure);
            }
            else
            {
                if (configurationEntry.Impersonate)
                {
                    de = new DirectoryEntry(configurationEntry.LDAPPath + "/" + distinguishedName);
                    // Secure authentication is set explicitly on the impersonated branch too, so
                    // both branches negotiate the bind the same way.
                    de.AuthenticationType = AuthenticationTypes.Secure;
                }
                else
                {
                    de = new DirectoryEntry(configurationEntry.LDAPPath + "/" + distinguishedName,
                                            configurationEntry.UserName,
                                            configurationEntry.Password,
                                            AuthenticationTypes.Secure);
                }
            }
            //
            return de;
        }
        #endregion
    }
}
