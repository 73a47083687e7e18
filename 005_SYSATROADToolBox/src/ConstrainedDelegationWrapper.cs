/*
 * Runs code under another Windows account for the span of a using block: the constructor checks
 * the principal name and starts impersonating it, and Dispose reverts to the previous identity.
 */
namespace SYSATRO.ADToolBox {
  using System;
  using System.Security.Principal;

  public class ConstrainedDelegationWrapper : IDisposable {
    #region Fields
    private string m_UserPrincipalName;
    private WindowsImpersonationContext m_Context;
    #endregion

    #region Constructor
    public ConstrainedDelegationWrapper (string userPrincipalName) {
      // Determine whether the parameter is null and throw the exception 
      if (userPrincipalName == null) {
        throw new ArgumentNullException ("userPrincipalName");
      }
      if (String.IsNullOrEmpty (userPrincipalName)) {
        throw new ArgumentException ("Parameter cannot be empty", "userPrincipalName");
      }
      // Splitting on '@' must leave exactly two non-empty parts, so "a@@b" passes but "a@b@c"
      // throws.
      string[] parts = userPrincipalName.Split ("@".ToCharArray (), StringSplitOptions.RemoveEmptyEntries);
      if (parts.Length != 2) {
        throw new ApplicationException ("Invalid userPrincipalName: " + userPrincipalName);
      }
      m_UserPrincipalName = userPrincipalName;
      // Disposing the identity here does not end the impersonation, which lives on in m_Context
      // until Undo.
      using (WindowsIdentity identity = new WindowsIdentity (userPrincipalName)) {
        m_Context = identity.Impersonate ();
      }
    }
    #endregion

    public void Dispose () {
      if (m_Context != null) {
        m_Context.Undo ();
      }
    }
  }
}
