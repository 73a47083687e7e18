namespace SYSATRO.ADToolBox {

  using System;
  using System.Collections.Generic;
  using System.Configuration;
  using System.Xml;
  using SYSATRO.ConfigurationToolBox;

  /// <summary> 
  /// Represents the ADToolBox configuration section
  /// </summary> 
  public sealed class ADToolBoxConfiguration {
    #region Constants
    /// <summary>
    /// Combined with "SYSATRO/" in GetConfiguration, so the section must sit inside a SYSATRO
    /// section group.
    /// </summary>
    public static string SectionName = "ADToolBox";

    #endregion Constants

    #region Fields
    /// <summary>
    /// False unless the section element sets useMultipleTargets.
    /// </summary>
    private bool m_UseMultipleTargets;
    private List<ADToolBoxConfigurationEntry> m_Entries;
    #endregion Fields

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the ADToolBoxConfiguration class.
    /// </summary>
    internal ADToolBoxConfiguration() {
      m_Entries = new List<ADToolBoxConfigurationEntry>();
    }
    #endregion Constructor

    #region Properties
    /// <summary> 
    /// Get an indicator value on whether multiple targets are defined in the configuration
    /// </summary> 
    public bool UseMultipleTargets {
      get { return this.m_UseMultipleTargets; }
    }
    #endregion Properties

    #region Public methods
    /// <summary>
    /// Gets the first ADToolBoxConfigurationEntry from the configuration. 
    /// </summary>
    /// <returns>The first <see cref="ADToolBoxConfigurationEntry"/>, or null if there is none</returns>
    public ADToolBoxConfigurationEntry GetDefaultEntry() {
      // An empty list occurs only in multiple-target mode when no Entry child exists.
      if (this.m_Entries.Count < 1) { return null; }
      return m_Entries[0];
    }

    /// <summary>
    /// Gets the ADToolBoxConfigurationEntry matching the specified name from the configuration. 
    /// </summary>
    /// <returns>The <see cref="ADToolBoxConfigurationEntry"/> matching the specified entry name</returns>
    /// <exception cref="ArgumentNullException"> if the name parameter is null</exception>
    public ADToolBoxConfigurationEntry GetNamedEntry(string entryName) {
      if (entryName == null) {
        throw new ArgumentNullException("entryName");
      }
      int result;
      foreach (ADToolBoxConfigurationEntry entry in m_Entries) {
        // Names match case-insensitively; with duplicate names the first one in document order is
        // returned.
        result = string.Compare(entry.Name, entryName, StringComparison.InvariantCultureIgnoreCase);
        if (result == 0) {
          return entry;
        }
      }
      // An entry without a name attribute can never be matched here.
      return null;
    }

    /// <summary>
    /// Returns the live list, so changes made by the caller affect every later lookup.
    /// </summary>
    public List<ADToolBoxConfigurationEntry> GetAllEntries() {
      return m_Entries;
    }

    /// <summary>
    /// Retrieves the configuration instance from the configuration section
    /// </summary>
    /// <returns>The configuration instance</returns>
    /// <exception cref="ApplicationException"> if the ADToolBox section is missing</exception>
    public static ADToolBoxConfiguration GetConfiguration() {
      // The configuration system caches the section, so the handler parses it once per process.
      ADToolBoxConfiguration configuration = (ADToolBoxConfiguration)ConfigurationManager.GetSection("SYSATRO/" + ADToolBoxConfiguration.SectionName);
      if (configuration == null) {
        throw new ApplicationException(ADToolBoxConfiguration.SectionName + " section is missing from settings");
      }
      return configuration;
    }

    /// <summary>
    /// Reads and parses the configuration stored in the specified Xml node
    /// </summary>
    /// <param name="section">The section node fully fetched from the application's web.config or app.config file</param>
    /// <exception cref="ArgumentNullException">If the configuration node is null</exception>
    /// <exception cref="ApplicationException">If a serious error occurs while loading the configuration</exception>
    public void LoadConfiguration(XmlNode section) {

      if (section == null) {
        throw new ArgumentNullException("section");
      }

      // If it is an element we can read optional values
      XmlElement configurationElement = section as XmlElement;
      if (configurationElement != null) {
        this.m_UseMultipleTargets = ConfigurationCommon.GetAttributeAsBool(configurationElement, "useMultipleTargets", false);
      }

      // In multiple-target mode each Entry child is one target; otherwise the section element
      // itself holds a single target.
      if (this.m_UseMultipleTargets) {
        // Search for Entry instance(s)
        XmlNodeList entryNodes = section.SelectNodes("Entry");
        foreach (XmlNode entryNode in entryNodes) {
          ADToolBoxConfigurationEntry entry = ReadEntry(entryNode);
          m_Entries.Add(entry);
        }
      }
      else {
        ADToolBoxConfigurationEntry entry = ReadEntry(section);
        // Overwrites any name attribute so the single target is always found as "Default".
        entry.Name = "Default";
        m_Entries.Add(entry);
      }
    }

    #endregion Public methods

    #region Private methods

    /// <summary>
    /// Reads and parses the Config section from the configuration XML node
    /// </summary>
    /// <param name="node">The configuration node</param>
    /// <returns>A ADToolBox configuration entry</returns>
    /// <exception cref="ApplicationException">If a read error occurs</exception>
    private ADToolBoxConfigurationEntry ReadEntry(XmlNode node) {
      ADToolBoxConfigurationEntry configurationEntry = new ADToolBoxConfigurationEntry();

      // If it is an element we can read optional values
      XmlElement entryElement = node as XmlElement;
      if (entryElement != null) {
        // Optional, so Name stays null when the attribute is absent.
        configurationEntry.Name = ConfigurationCommon.GetAttributeAsString(entryElement, "name", false);
      }

      // LDAPPath and DomainRoot are required in every entry.
      configurationEntry.LDAPPath = ConfigurationCommon.GetInnerTextAsString(node, "LDAPPath", true);
      configurationEntry.DomainRoot = ConfigurationCommon.GetInnerTextAsString(node, "DomainRoot", true);


      XmlElement authenticationConfig = ConfigurationCommon.GetXmlElementByName(node, "Authentication", true);

      configurationEntry.Impersonate = ConfigurationCommon.GetInnerTextAsBool(authenticationConfig, "Impersonate", true);
      // Credentials are required only when the current identity is not used.
      if (!configurationEntry.Impersonate) {
        configurationEntry.UserName = ConfigurationCommon.GetInnerTextAsString(authenticationConfig, "UserName", true);
        configurationEntry.Password = ConfigurationCommon.GetInnerTextAsString(authenticationConfig, "Password", true);

        // Read again as an element only to reach its encrypted attribute.
        XmlElement passwordElement = ConfigurationCommon.GetXmlElementByName(authenticationConfig, "Password", true);
        string encryptedAttrVal = ConfigurationCommon.GetAttributeAsString(passwordElement, "encrypted", false);
        // Any casing of "true" counts; any other value, or no attribute, leaves the text as plain.
        if (encryptedAttrVal != null && string.Equals(encryptedAttrVal, "true", StringComparison.InvariantCultureIgnoreCase)) {
          // DPAPI output is bound to the machine or user that encrypted it, so an encrypted
          // password moves between machines only if it is encrypted again.
          configurationEntry.Password = DPAPI.Decrypt(configurationEntry.Password);
        }
      }
      return configurationEntry;
    }

    #endregion Private methods

  }
}
