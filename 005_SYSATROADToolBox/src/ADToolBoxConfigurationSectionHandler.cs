/*
 * Lets the .NET configuration system turn the section's XML node into an ADToolBoxConfiguration:
 * Create rejects a null node, loads a new configuration from it and returns it.
 */
namespace SYSATRO.ADToolBox {
  using System;
  using System.Configuration;
  using System.Xml;

  public class ADToolBoxConfigurationSectionHandler : IConfigurationSectionHandler {
    #region IConfigurationSectionHandler Members
    public object Create (object parent, object configContext, XmlNode section) {

      if (section == null) {
        throw new ArgumentNullException("section");
      }

      ADToolBoxConfiguration configuration = new ADToolBoxConfiguration();
      configuration.LoadConfiguration(section);

      return configuration;
    }
    #endregion
  }
}
