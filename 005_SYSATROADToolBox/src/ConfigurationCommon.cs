/*
 * Reads named attributes and child-element text out of configuration XML, and the required flag
 * decides whether a missing value throws or gives null. The bool readers sit on top of the string
 * readers and add a strict parse. An absent optional value therefore gives false, but a value that
 * is present and not a boolean always throws.
 */
namespace SYSATRO.ConfigurationToolBox {
  using System;
  using System.Xml;

  /// <summary>
  /// Reads values from configuration XML; a required value that is missing throws an
  /// ApplicationException, an optional one gives null (or false).
  /// </summary>
  public static class ConfigurationCommon {

    public static string GetAttributeAsString(XmlElement element, string attributeName, bool required) {
      if (element == null) {
        throw new ArgumentNullException("element");
      }
      if (!element.HasAttribute(attributeName)) {
        if (required) {
          throw new ApplicationException("Attribute " + attributeName + " is missing from " + element.Name);
        }
        return null;
      }
      // An attribute that is present but empty returns the empty string, not null, and
      // GetAttributeAsBool then throws on it.
      return element.GetAttribute(attributeName);
    }

    public static bool GetAttributeAsBool(XmlElement element, string attributeName, bool required) {
      string value = GetAttributeAsString(element, attributeName, required);
      return value != null && ToBool(value, attributeName);
    }

    public static XmlElement GetXmlElementByName(XmlNode node, string elementName, bool required) {
      if (node == null) {
        throw new ArgumentNullException("node");
      }
      // Looks only at direct children and takes the first one whose name matches exactly.
      XmlElement element = node[elementName];
      if (element == null && required) {
        throw new ApplicationException("Element " + elementName + " is missing from " + node.Name);
      }
      return element;
    }

    public static string GetInnerTextAsString(XmlNode node, string elementName, bool required) {
      XmlElement element = GetXmlElementByName(node, elementName, required);
      return element == null ? null : element.InnerText.Trim();
    }

    public static bool GetInnerTextAsBool(XmlNode node, string elementName, bool required) {
      string value = GetInnerTextAsString(node, elementName, required);
      return value != null && ToBool(value, elementName);
    }

    private static bool ToBool(string value, string name) {
      bool result;
      // bool.TryParse accepts true and false in any letter case, so True and FALSE both parse,
      // while 1, yes or an empty string throw.
      if (!bool.TryParse(value.Trim(), out result)) {
        throw new ApplicationException(name + " is not true or false: " + value);
      }
      return result;
    }
  }
}
