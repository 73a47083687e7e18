// Stand-in for the AD FS snap-in microsoft.adfs.powershell (Microsoft.IdentityServer.PowerShell.Commands):
// the Add/Get/Set/Remove/Enable/Disable/Update-ADFS... commands that PsAdfs2 runs, working on a
// federation configuration kept in an XML file. The file is named by the appSetting
// AdfsConfigurationFile (relative to the program's folder); when it does not exist yet it starts
// as a copy of adfs-seed.xml beside this assembly. Every change is written back at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Microsoft.IdentityServer.PowerShell.Resources;

namespace Microsoft.IdentityServer.PowerShell.Commands
{
    /// <summary>
    /// A command that cannot do what it is asked; the pipeline hands it on as an error record.
    /// </summary>
    public class AdfsCommandException : Exception
    {
        public AdfsCommandException(string message) : base(message)
        {
        }
    }

    public class AdfsSnapIn
    {
        public const string Name = "microsoft.adfs.powershell";

        private static readonly string[] Verbs = { "Add", "Get", "Set", "Remove", "Enable", "Disable", "Update" };

        private static readonly Dictionary<string, Type> Nouns = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { "AttributeStore", typeof(AttributeStore) },
            { "ClaimDescription", typeof(ClaimDescription) },
            { "ClaimsProviderTrust", typeof(ClaimsProviderTrust) },
            { "RelyingPartyTrust", typeof(RelyingPartyTrust) },
            { "Properties", typeof(ServiceProperties) }
        };

        /// <summary>
        /// Parameter names that differ from the property they set.
        /// </summary>
        private static readonly Dictionary<string, string> Aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "AcceptableIdentifier", "AcceptableIdentifiers" },
            { "ClaimAccepted", "ClaimsAccepted" },
            { "ClaimOffered", "ClaimsOffered" },
            { "SamlEndpoint", "SamlEndpoints" },
            { "TokenSigningCertificate", "TokenSigningCertificates" }
        };

        /// <summary>
        /// Properties whose values must be unique among the objects of one kind.
        /// </summary>
        private static readonly string[] Keys = { "Name", "Identifier", "ClaimType" };

        public bool HasCommand(string command)
        {
            string verb;
            Type type;
            return Parse(command, out verb, out type);
        }

        public IEnumerable<object> Invoke(string command, IEnumerable<CommandParameter> parameters)
        {
            string verb;
            Type type;
            Parse(command, out verb, out type);
            FederationConfiguration configuration = FederationConfiguration.Load();
            // Get treats every parameter as a filter on any public property, and the other verbs
            // treat only the Target... ones that way; a real AD FS cmdlet takes only the
            // parameters it declares and rejects any other name.
            List<CommandParameter> selectors = parameters.Where(p => verb == "Get" || p.Name.StartsWith("Target", StringComparison.OrdinalIgnoreCase)).ToList();
            List<CommandParameter> values = parameters.Except(selectors).ToList();

            if (type == typeof(ServiceProperties))
            {
                if (verb == "Set")
                {
                    Bind(configuration.Properties, values);
                    configuration.Save();
                    return new object[0];
                }
                return new object[] { configuration.Properties };
            }

            IList items = configuration.Objects[type];
            if (verb == "Get")
                return items.Cast<object>().Where(item => Matches(item, selectors)).ToList();
            if (verb == "Add")
            {
                object item = Activator.CreateInstance(type);
                Bind(item, values);
                CheckUnique(items, item, command);
                items.Add(item);
            }
            else
            {
                object target = items.Cast<object>().FirstOrDefault(item => Matches(item, selectors));
                if (target == null || selectors.Count == 0)
                    throw new AdfsCommandException(command + ": " + Describe(selectors) + " was not found.");
                switch (verb)
                {
                    case "Set":
                        Bind(target, values);
                        CheckUnique(items, target, command);
                        break;
                    case "Remove":
                        items.Remove(target);
                        break;
                    case "Enable":
                    case "Disable":
                        type.GetProperty("Enabled").SetValue(target, verb == "Enable", null);
                        break;
                    case "Update":
                        // The trust is refreshed from its federation metadata; this stand-in has no
                        // metadata to read, so it only requires that the trust names where it is.
                        if (type.GetProperty("MetadataUrl").GetValue(target, null) == null)
                            throw new AdfsCommandException(command + ": " + Describe(selectors) + " has no MetadataUrl to update from.");
                        break;
                }
            }
            configuration.Save();
            return new object[0];
        }

        private static bool Parse(string command, out string verb, out Type type)
        {
            verb = null;
            type = null;
            string[] parts = (command ?? string.Empty).Split('-');
            if (parts.Length != 2 || !parts[1].StartsWith("ADFS", StringComparison.OrdinalIgnoreCase))
                return false;
            verb = Verbs.FirstOrDefault(v => v.Equals(parts[0], StringComparison.OrdinalIgnoreCase));
            if (!Nouns.TryGetValue(parts[1].Substring(4), out type) || verb == null)
                return false;
            return type != typeof(ServiceProperties) || verb == "Get" || verb == "Set";
        }

        private static string Describe(IEnumerable<CommandParameter> selectors)
        {
            return string.Join(", ", selectors.Select(p => p.Name + " '" + Text(p.Value) + "'").ToArray());
        }

        /// <summary>
        /// Binds each parameter to the property of the same name, ignoring case, as PowerShell does.
        /// </summary>
        private static void Bind(object item, IEnumerable<CommandParameter> parameters)
        {
            foreach (CommandParameter parameter in parameters)
            {
                string name;
                if (!Aliases.TryGetValue(parameter.Name, out name))
                    name = parameter.Name;
                // PowerShell also binds a parameter given as any unambiguous prefix of its name or
                // as an alias the cmdlet declares; here only the full property name, ignoring
                // case, or an entry of the Aliases table matches.
                PropertyInfo property = item.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null)
                    throw new AdfsCommandException("A parameter cannot be found that matches parameter name '" + parameter.Name + "'.");
                property.SetValue(item, ConvertValue(parameter.Value, property.PropertyType), null);
            }
        }

        private static bool Matches(object item, IEnumerable<CommandParameter> selectors)
        {
            foreach (CommandParameter selector in selectors)
            {
                string key = selector.Name.StartsWith("Target", StringComparison.OrdinalIgnoreCase) ? selector.Name.Substring(6) : selector.Name;
                IEnumerable<object> candidates;
                if (key.Equals("Certificate", StringComparison.OrdinalIgnoreCase))
                    candidates = item.GetType().GetProperties().Where(p => p.Name.Contains("Certificate")).SelectMany(p => Values(p.GetValue(item, null)));
                else
                {
                    PropertyInfo property = item.GetType().GetProperty(key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (property == null)
                        throw new AdfsCommandException("A parameter cannot be found that matches parameter name '" + selector.Name + "'.");
                    candidates = Values(property.GetValue(item, null));
                }
                if (!candidates.Any(value => string.Equals(Text(value), Text(selector.Value), StringComparison.OrdinalIgnoreCase)))
                    return false;
            }
            return true;
        }

        private static void CheckUnique(IList items, object item, string command)
        {
            foreach (string key in Keys)
            {
                PropertyInfo property = item.GetType().GetProperty(key);
                if (property == null)
                    continue;
                foreach (object value in Values(property.GetValue(item, null)))
                {
                    foreach (object other in items)
                    {
                        if (other != item && Values(property.GetValue(other, null)).Any(v => string.Equals(Text(v), Text(value), StringComparison.OrdinalIgnoreCase)))
                            throw new AdfsCommandException(command + ": " + key + " '" + Text(value) + "' is already used.");
                    }
                }
            }
        }

        private static IEnumerable<object> Values(object value)
        {
            if (value == null)
                return new object[0];
            if (value is IEnumerable && !(value is string))
                return ((IEnumerable)value).Cast<object>();
            return new[] { value };
        }

        private static string Text(object value)
        {
            if (value is Uri)
                return ((Uri)value).AbsoluteUri;
            if (value is X509Certificate2)
                return ((X509Certificate2)value).Thumbprint;
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            Uri uri;
            return Uri.TryCreate(text, UriKind.Absolute, out uri) ? uri.AbsoluteUri : text;
        }

        /// <summary>
        /// Converts a parameter value to the property's type, as PowerShell's binder would: numbers
        /// to bool, Uri and text into each other, any sequence to an array or read-only collection,
        /// and another type's object to this snap-in's type by its properties.
        /// </summary>
        internal static object ConvertValue(object value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return value is Uri ? ((Uri)value).OriginalString : Convert.ToString(value, CultureInfo.InvariantCulture);
            if (type == typeof(Uri))
                return new Uri(Convert.ToString(value, CultureInfo.InvariantCulture));
            Type elementType = ElementType(type);
            if (elementType != null)
            {
                List<object> source = Values(value).ToList();
                Array array = Array.CreateInstance(elementType, source.Count);
                for (int index = 0; index < source.Count; index++)
                    array.SetValue(ConvertValue(source[index], elementType), index);
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            if (type.IsClass)
            {
                object converted = Activator.CreateInstance(type, true);
                foreach (PropertyInfo property in value.GetType().GetProperties())
                {
                    PropertyInfo target = type.GetProperty(property.Name);
                    if (target != null && target.CanWrite)
                        target.SetValue(converted, ConvertValue(property.GetValue(value, null), target.PropertyType), null);
                }
                return converted;
            }
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }

        internal static Type ElementType(Type type)
        {
            if (type.IsArray)
                return type.GetElementType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ReadOnlyCollection<>))
                return type.GetGenericArguments()[0];
            return null;
        }
    }

    /// <summary>
    /// The federation service's configuration, read from and written to the XML file.
    /// </summary>
    internal class FederationConfiguration
    {
        private static readonly Type[] Kinds = { typeof(AttributeStore), typeof(ClaimDescription), typeof(ClaimsProviderTrust), typeof(RelyingPartyTrust) };

        public ServiceProperties Properties = new ServiceProperties();
        public readonly Dictionary<Type, IList> Objects = Kinds.ToDictionary(kind => kind, kind => (IList)new List<object>());

        private static string FilePath
        {
            get
            {
                string file = ConfigurationManager.AppSettings["AdfsConfigurationFile"];
                if (string.IsNullOrEmpty(file))
                    throw new AdfsCommandException("The appSetting AdfsConfigurationFile does not name the federation configuration file.");
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
            }
        }

        public static FederationConfiguration Load()
        {
            if (!File.Exists(FilePath))
                File.Copy(Path.Combine(Path.GetDirectoryName(typeof(FederationConfiguration).Assembly.Location), "adfs-seed.xml"), FilePath);
            XmlDocument document = new XmlDocument();
            document.Load(FilePath);
            FederationConfiguration configuration = new FederationConfiguration();
            foreach (XmlElement element in document.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                if (element.Name == typeof(ServiceProperties).Name)
                    configuration.Properties = (ServiceProperties)Read(element, typeof(ServiceProperties));
                else
                {
                    Type kind = Kinds.First(k => k.Name == element.Name);
                    configuration.Objects[kind].Add(Read(element, kind));
                }
            }
            return configuration;
        }

        public void Save()
        {
            XmlDocument document = new XmlDocument();
            document.AppendChild(document.CreateElement("FederationConfiguration"));
            Write(document.DocumentElement, typeof(ServiceProperties).Name, Properties);
            foreach (Type kind in Kinds)
            {
                foreach (object item in Objects[kind])
                    Write(document.DocumentElement, kind.Name, item);
            }
            document.Save(FilePath);
        }

        private static void Write(XmlElement parent, string name, object value)
        {
            if (value == null)
                return;
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(element);
            if (value is string || value is Uri || value.GetType().IsPrimitive || value.GetType().IsEnum)
                element.InnerText = value is bool ? XmlConvert.ToString((bool)value) : value is Uri ? ((Uri)value).OriginalString : Convert.ToString(value, CultureInfo.InvariantCulture);
            else if (value is X509Certificate2)
                element.InnerText = Convert.ToBase64String(((X509Certificate2)value).RawData);
            else if (value is IDictionary)
            {
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    XmlElement item = parent.OwnerDocument.CreateElement("Item");
                    item.SetAttribute("Key", Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    item.InnerText = Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
                    element.AppendChild(item);
                }
            }
            else if (value is IEnumerable)
            {
                foreach (object item in (IEnumerable)value)
                    Write(element, "Item", item);
            }
            else
            {
                foreach (PropertyInfo property in value.GetType().GetProperties().Where(p => p.CanWrite))
                    Write(element, property.Name, property.GetValue(value, null));
            }
        }

        private static object Read(XmlElement element, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string))
                return element.InnerText;
            if (type == typeof(Uri))
                return new Uri(element.InnerText);
            if (type == typeof(bool))
                return XmlConvert.ToBoolean(element.InnerText);
            if (type.IsPrimitive)
                return Convert.ChangeType(element.InnerText, type, CultureInfo.InvariantCulture);
            if (type == typeof(X509Certificate2))
                return new X509Certificate2(Convert.FromBase64String(element.InnerText));
            List<XmlElement> children = element.ChildNodes.OfType<XmlElement>().ToList();
            if (type == typeof(Hashtable))
            {
                Hashtable table = new Hashtable();
                foreach (XmlElement item in children)
                    table[item.GetAttribute("Key")] = item.InnerText;
                return table;
            }
            Type elementType = AdfsSnapIn.ElementType(type);
            if (elementType != null)
                return AdfsSnapIn.ConvertValue(children.Select(item => Read(item, elementType)).ToArray(), type);
            object value = Activator.CreateInstance(type, true);
            foreach (XmlElement child in children)
            {
                PropertyInfo property = type.GetProperty(child.Name);
                if (property != null)
                    property.SetValue(value, Read(child, property.PropertyType), null);
            }
            return value;
        }
    }
}
