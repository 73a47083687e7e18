/*
 * Holds one group claim's settings as plain mutable properties, added to what the base claim class
 * carries.
 */
namespace SYSATRO.AdfsGroupClaimImport
{
    public class AdfsGroupClaim : AdfsClaimBase
    {
        string _claimType;
        string _groupClaimName;
        bool _limitAuditing;

        public string ClaimType
        {
            get { return _claimType; }
            set { _claimType = value; }
        }

        /// <summary>
        /// This name is the sort key used by AdfsGroupClaimComparer; a null name sorts before any
        /// non-null one.
        /// </summary>
        public string GroupClaimName
        {
            get { return _groupClaimName; }
            set { _groupClaimName = value; }
        }

        public bool LimitAuditing
        {
            get { return _limitAuditing; }
            set { _limitAuditing = value; }
        }

    }
}
