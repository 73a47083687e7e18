/*
 * Copies public property values from one object onto another by matching property names through
 * reflection, offered as extension methods on any object. Properties of the same type are assigned
 * directly. Properties whose types differ go through a fixed chain of conversions: string to Uri,
 * arrays and read-only collections to lists, strings or string arrays, Boolean? normalization,
 * per-element rebuilding of claim descriptions and SAML endpoints, and string, Guid and Int32
 * conversion. Any other differing type is mapped by creating a new target object and running the
 * same copy on it recursively. The shorter overloads all forward to the three-argument method.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Microsoft.IdentityServer.PowerShell.Resources;


namespace SYSATRO.Adfs2
{
    /// <summary>
    /// Holds no state, so calls do not depend on each other or on their order.
    /// </summary>
    public static class PropetiesMapper
    {
        /// <summary>
        /// Writes into the target each source property that has a same-named public target
        /// property, unless its name is excluded. Source properties with no such target property
        /// are ignored.
        /// </summary>
        public static void CopyPropertiesFrom(this object to, object from, List<String> excludedProperties)
        {
            // Runtime types are used, not declared types, so both objects must be non-null.
            var toType = to.GetType();
            var fromType = from.GetType();
            var fromProperties = fromType.GetProperties();
            foreach (PropertyInfo propertyInfo in fromProperties)
            {
  
                // Exclusion is an exact, case-sensitive name match; a null list excludes nothing.
                if (excludedProperties != null && excludedProperties.Contains(propertyInfo.Name))
                {
                    continue;
                }

                var toPropertyInfo = toType.GetProperty(propertyInfo.Name);
                if (toPropertyInfo != null)
                {
                    // Comparing assembly-qualified names treats same-named types from different
                    // assemblies, or generics with different arguments, as different, which sends
                    // them to the conversion branches.
                    if (toPropertyInfo.PropertyType.AssemblyQualifiedName != propertyInfo.PropertyType.AssemblyQualifiedName)
                    {
                        // Read-only targets are skipped before the source getter is called, so no
                        // conversion is attempted for them.
                        if(!toPropertyInfo.CanWrite)
                        {
                            continue;
                        }
                        if (typeof(Uri) == toPropertyInfo.PropertyType && typeof(String) == propertyInfo.PropertyType)
                        {
                            // The source text must form an absolute URI, otherwise the Uri
                            // constructor throws and the copy stops.
                            toPropertyInfo.SetValue(to, new Uri(Convert.ToString(propertyInfo.GetValue(from, null))), null);
                        }
                        else if (typeof(List<Uri>) == toPropertyInfo.PropertyType && typeof(Uri[]) == propertyInfo.PropertyType)
                        {
                            // The list takes a copy of the array's elements. A null array leaves
                            // the target unchanged.
                            var uriArray = (Uri[])propertyInfo.GetValue(from, null);
                            if (uriArray != null)
                                toPropertyInfo.SetValue(to, new List<Uri>(uriArray), null);
                        }
                        else if (typeof(List<String>) == toPropertyInfo.PropertyType && typeof(String[]) == propertyInfo.PropertyType)
                        {
                            var stringArray = (String[])propertyInfo.GetValue(from, null);
                            if (stringArray != null)
                                toPropertyInfo.SetValue(to, new List<String>(stringArray), null);
                        }
                        else if (typeof(Boolean?) == toPropertyInfo.PropertyType)
                        {
                            // Matches any source type once the types differ. A Boolean source such
                            // as true is copied as true, but any other value, for example the
                            // string "true", sets the target to null. Unlike the collection
                            // branches, this overwrites the target even when the source is null.
                            Boolean? boolValue = null;
                            var valueFromProperty = propertyInfo.GetValue(from, null);
                            if (valueFromProperty != null && valueFromProperty is Boolean)
                                boolValue= (Boolean)valueFromProperty;
                            toPropertyInfo.SetValue(to, boolValue, null);
                        }
                        else if (typeof(List<X509Certificate2>) == toPropertyInfo.PropertyType && typeof(ReadOnlyCollection<X509Certificate2>) == propertyInfo.PropertyType)
                        {
                            var readOnlyCollection = (ReadOnlyCollection<X509Certificate2>)propertyInfo.GetValue(from, null);
                            if (readOnlyCollection != null)
                            {
                                // The new list holds the same certificate instances as the source
                                // collection.
                                var list = new List<X509Certificate2>(readOnlyCollection);
                                toPropertyInfo.SetValue(to, list, null);
                            }
                        }
                        else if (typeof(String) == toPropertyInfo.PropertyType && typeof(ReadOnlyCollection<String>) == propertyInfo.PropertyType)
                        {
                            var readOnlyCollection = (ReadOnlyCollection<String>)propertyInfo.GetValue(from, null);
                            // A null or empty collection leaves both the target and its companion
                            // list property untouched.
                            if (readOnlyCollection != null && readOnlyCollection.Count > 0)
                            {
                                var list = new List<String>(readOnlyCollection);
                                if (list.Count>0)
                                    toPropertyInfo.SetValue(to, list[list.Count - 1], null);

                                // A writable property named after the source plus "List" receives
                                // every element, so ["a", "b"] goes there in full. Its type must
                                // accept a List<String>, otherwise SetValue throws. The
                                // reassignment only affects this loop pass.
                                toPropertyInfo = toType.GetProperty(propertyInfo.Name + "List");
                                if (toPropertyInfo != null && toPropertyInfo.CanWrite)
                                {
                                    toPropertyInfo.SetValue(to, list, null);
                                }
                            }
                        }
                        else if (typeof(String[])==toPropertyInfo.PropertyType && typeof(ReadOnlyCollection<String>)==propertyInfo.PropertyType)
                        {
                            var readOnlyCollection = (ReadOnlyCollection<String>)propertyInfo.GetValue(from, null);
                            if(readOnlyCollection!=null && readOnlyCollection.Count>0)
                            {
                                // Elements are copied by index into a new array, so later changes
                                // to the array do not affect the source collection.
                                var array = new String[readOnlyCollection.Count];
                                for (var index = 0; index < readOnlyCollection.Count; index++)
                                    array[index]=readOnlyCollection[index];
                                toPropertyInfo.SetValue(to, array, null);
                            }
                        }
                        else if (typeof(ClaimDescription[])==propertyInfo.PropertyType && typeof(List<Resources.ClaimDescription>)==toPropertyInfo.PropertyType)
                        {
                            var claimDescriptionArray = (ClaimDescription[])propertyInfo.GetValue(from, null);
                            if(claimDescriptionArray!=null)
                            {
                                // Each element is rebuilt field by field, and ClaimType is parsed
                                // into a Uri, so every claim type must be an absolute URI. An
                                // empty array yields an empty list.
                                var claimDescriptionList = claimDescriptionArray.Select(claimDescription => new Resources.ClaimDescription
                                                                                                            {
                                                                                                                ClaimType = new Uri(claimDescription.ClaimType),
                                                                                                                IsAccepted = claimDescription.IsAccepted,
                                                                                                                IsOffered = claimDescription.IsOffered,
                                                                                                                IsRequired = claimDescription.IsRequired,
                                                                                                                Name = claimDescription.Name,
                                                                                                                Notes = claimDescription.Notes
                                                                                                            }).ToList();
                                toPropertyInfo.SetValue(to, claimDescriptionList, null);
                            }
                        }
                        else if (typeof(SamlEndpoint[]) == propertyInfo.PropertyType && typeof(List<Resources.SamlEndpoint>) == toPropertyInfo.PropertyType)
                        {
                            var samlEndpointArray = (SamlEndpoint[])propertyInfo.GetValue(from, null);
                            if(samlEndpointArray!=null)
                            {
                                // Endpoint fields are copied one for one with no conversion. An
                                // empty array yields an empty list.
                                var samlEndpointList = samlEndpointArray.Select(samlEndpoint => new Resources.SamlEndpoint
                                                                                                {
                                                                                                    Binding = samlEndpoint.Binding,
                                                                                                    BindingUri = samlEndpoint.BindingUri,
                                                                                                    Index = samlEndpoint.Index,
                                                                                                    IsDefault = samlEndpoint.IsDefault,
                                                                                                    Location = samlEndpoint.Location,
                                                                                                    Protocol = samlEndpoint.Protocol,
                                                                                                    ResponseLocation = samlEndpoint.ResponseLocation
                                                                                                }).ToList();

                                toPropertyInfo.SetValue(to, samlEndpointList, null);
                            }
                        }
                        else
                        {      
                            if (toPropertyInfo.PropertyType != null)
                            {
                                // Only these exact non-generic type names get a conversion, so a
                                // target such as Nullable<Int32> falls through to the default
                                // case.
                                switch (toPropertyInfo.PropertyType.FullName)
                                {
                                    case "System.String":
                                        // A null source becomes an empty string rather than null.
                                        toPropertyInfo.SetValue(to, Convert.ToString(propertyInfo.GetValue(from, null)), null);
                                        break;
                                    case "System.Guid":
                                        // The source's text form must parse as a Guid, otherwise
                                        // the Guid constructor throws.
                                        toPropertyInfo.SetValue(to, new Guid(Convert.ToString(propertyInfo.GetValue(from, null))), null);
                                        break;
                                    case "System.Int32":
                                        // A null source becomes 0, and a string "42" becomes 42.
                                        // Text that is not numeric makes Convert throw.
                                        toPropertyInfo.SetValue(to, Convert.ToInt32(propertyInfo.GetValue(from, null)), null);
                                        break;
                                    // Any other differing type is built from its parameterless
                                    // constructor and filled by this same method, with no
                                    // exclusions. A nonpublic constructor is accepted. A null
                                    // source leaves the target unchanged.
                                    default:
                                        // a "struct" may be recursively mapped
                                        try
                                        {
                                            var sourceValue = propertyInfo.GetValue(from, null);
                                            if (sourceValue == null)
                                                break;
                                            // Runs only after the null check, so a missing source
                                            // value never creates an empty target object.
                                            var propertyNewTarget = Activator.CreateInstance(toPropertyInfo.PropertyType, true);
                                            // The nested copy uses the same rules, so properties
                                            // of the nested object can recurse again.
                                            CopyPropertiesFrom(propertyNewTarget, sourceValue);
                                            toPropertyInfo.SetValue(to, propertyNewTarget, null);
                                        }
                                        catch(Exception e)
                                        {
                                            // Failures from creating, filling or assigning the
                                            // nested object are wrapped with the target type's
                                            // name. Because nested levels wrap too, the exception
                                            // chain names each type along the path.
                                            throw new Exception(toPropertyInfo.PropertyType.FullName + " - Not Copied", e);
                                        }
                                        break;
                                }
                            }
                        }   
                    }
                    else
                    {
                        // When both objects have the same runtime type, the source property's own
                        // PropertyInfo is used for the write. Otherwise the target's matching
                        // property is used.
                        var currentPropertyOrToPropertyInfo = toType == fromType ? propertyInfo : toPropertyInfo;
                        if (!currentPropertyOrToPropertyInfo.CanWrite)
                        {
                            continue;
                        }

                        // The value is passed to the setter unchanged, with no conversion.
                        var value = propertyInfo.GetValue(from, null);
                        currentPropertyOrToPropertyInfo.SetValue(to, value, null);
                    }
                }
            }
        }

        /// <summary>
        /// Copies every matching property, with nothing excluded.
        /// </summary>
        public static void CopyPropertiesFrom(this object to, object from)
        {
            CopyPropertiesFrom(to, from, null);
        }

        /// <summary>
        /// Same copy with the arguments in reverse order: the receiver is the source and the
        /// argument is the target.
        /// </summary>
        public static void CopyPropertiesTo(this object from, object to)
        {
            CopyPropertiesFrom(to, from, null);
        }

        /// <summary>
        /// Reverse-order form that keeps the exclusion list.
        /// </summary>
        public static void CopyPropertiesTo(this object from, object to, List<String> excludedProperties)
        {
            CopyPropertiesFrom(to, from, excludedProperties);
        }
    }
}
