/*
 * LDAP filter strings selecting entries by objectClass; AllObjects uses the presence test '*' to
 * match every entry, DomainPolicy selects domainDNS objects.
 */
namespace SYSATRO.ADToolBox {
  public static class LDAPSearchFilters {
    public static readonly string AllObjects = "(objectClass=*)";
    public static readonly string AllUsers = "(objectClass=user)";
    public static readonly string AllGroups = "(objectClass=group)";
    public static readonly string AllOUs = "(objectClass=organizationalUnit)";
    public static readonly string DomainPolicy = "(objectClass=domainDNS)";
  }
}
