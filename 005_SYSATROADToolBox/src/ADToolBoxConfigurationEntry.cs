/*
 * Holds one named set of directory connection settings: an LDAP path, a domain root, and either
 * the Impersonate flag or a user name and password, all filled in by ADToolBoxConfiguration while
 * it reads the section.
 */
namespace SYSATRO.ADToolBox {

  /// <summary> 
  /// Represents an ADToolBox configuration section entry
  /// </summary>
  public class ADToolBoxConfigurationEntry {
    private string m_Name;
    private string m_LDAPPath;
    private string m_DomainRoot;
    private bool m_Impersonate;
    private string m_UserName;
    /// <summary>
    /// Set by the loader only when Impersonate is false; a value marked encrypted is replaced by
    /// the DPAPI.Decrypt result before being stored.
    /// </summary>
    private string m_Password;

    public string Name {
      get { return m_Name; }
      set { m_Name = value; }
    }

    public string LDAPPath {
      get { return m_LDAPPath; }
      set { m_LDAPPath = value; }
    }

    public string DomainRoot {
      get { return m_DomainRoot; }
      set { m_DomainRoot = value; }
    }

    public bool Impersonate {
      get { return m_Impersonate; }
      set { m_Impersonate = value; }
    }

    public string UserName {
      get { return m_UserName; }
      set { m_UserName = value; }
    }

    public string Password {
      get { return m_Password; }
      set { m_Password = value; }
    }
  }
}
