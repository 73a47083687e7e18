/*
 * objectClass values for users, groups and OUs, the same strings LDAPSearchFilters matches.
 */
namespace SYSATRO.ADToolBox {
  public static class LDAPObjectClassNames {
    public static readonly string User = "user";
    public static readonly string Group = "group";
    public static readonly string OU = "organizationalUnit";
  }
}
