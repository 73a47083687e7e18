/*
 * Orders group claims by group claim name, ignoring case under the invariant culture.
 */
using System;
using System.Collections.Generic;

namespace SYSATRO.AdfsGroupClaimImport
{
    public class AdfsGroupClaimComparer : IComparer<AdfsGroupClaim>
    {
        #region IComparer<AdfsGroupClaim> Members

        public int Compare(AdfsGroupClaim lhs, AdfsGroupClaim rhs)
        {
            // Null claims sort before any real claim, and two nulls count as equal.
            if (lhs == null && rhs == null) return 0;
            if (lhs == null) return -1;
            if (rhs == null) return 1;

            return string.Compare(lhs.GroupClaimName, rhs.GroupClaimName, StringComparison.InvariantCultureIgnoreCase);
        }

        #endregion
    }
}
