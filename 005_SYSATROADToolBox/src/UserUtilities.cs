/*
 * Classifies an account from its userAccountControl bit field and its password last-set file time.
 * GetUserPasswordStatus tests bits in a fixed order (lockout, disabled, never-expires) and only
 * then calls GetPasswordExpirationDate, which adds a maximum age in days to the last-set time. The
 * day count it returns also acts as a signal: Int32.MinValue means expired, and Int32.MaxValue
 * means no date was computed. All members are static and share no state.
 */
using System;

namespace SYSATRO.ADToolBox
{
    public static class UserUtilities{

        /// <summary>
        /// Each constant is a bit mask that the helpers below test against userAccountControl.
        /// </summary>
        public static readonly Int32 ADS_UF_TEMP_DUPLICATE_ACCOUNT = 0x0000100;

        public static readonly Int32 ADS_UF_NORMAL_ACCOUNT = 0x0000200;

        public static readonly Int32 ADS_UF_INTERDOMAIN_TRUST_ACCOUNT = 0x0000800;

        public static readonly Int32 ADS_UF_WORKSTATION_TRUST_ACCOUNT = 0x0001000;
        
        public static readonly Int32 ADS_UF_SERVER_TRUST_ACCOUNT = 0x0002000; 

        public static readonly Int32 ADS_UF_DONT_EXPIRE_PASSWD = 0x0010000;

        public static readonly Int32 ADS_UF_SCRIPT = 0x0000001;

        public static readonly Int32 ADS_UF_ACCOUNTDISABLE = 0x0000002;

        public static readonly Int32 ADS_UF_HOMEDIR_REQUIRED = 0x0000008;

        public static readonly Int32 ADS_UF_LOCKOUT = 0x0000010;
        
        public static readonly Int32 ADS_UF_PASSWD_NOTREQD = 0x0000020;

        public static readonly Int32 ADS_UF_PASSWD_CANT_CHANGE = 0x0000040;
        
        /// <summary>
        /// Has the same bit as ADS_UF_LOCKOUT, so testing either one gives the same answer.
        /// </summary>
        public static readonly Int32 ADS_UF_ACCOUNT_LOCKOUT = 0x0000010; 

        public static readonly Int32 ADS_UF_ENCRYPTED_TEXT_PASSWORD_ALLOWED = 0x0000080;

         /// <summary>
         /// Only the lockout bit matters, so both 0x12 and 0x10 return true.
         /// </summary>
         public static bool UserIsLockedOut(int userAccountControl)
        {
            //Check if UserIsLockedOut
            if ((userAccountControl & ADS_UF_LOCKOUT) == ADS_UF_LOCKOUT)
            {
                return true;    
            }
            else
            {
                return false;
            }            
          
        }

         public static bool UserIsDisabled(int userAccountControl)
         {
             //Check if UserIsDisabled
             if ((userAccountControl & ADS_UF_ACCOUNTDISABLE) == ADS_UF_ACCOUNTDISABLE)
             {
                 return true;
             }
             else
             {
                 return false;
             }
         }

         /// <summary>
         /// The test is inverted: it returns false when bit 0x10000 is set and true otherwise,
         /// including for 0.
         /// </summary>
         public static bool UserPasswordExpires(int userAccountControl)
         {
             //Check if UserPasswordExpires
             if ((userAccountControl & ADS_UF_DONT_EXPIRE_PASSWD) == ADS_UF_DONT_EXPIRE_PASSWD)
             {
                 return false;
             }
             else
             {
                 return true;
             }
         }

         /// <summary>
         /// The order of the checks sets precedence: an account that is both locked out and
         /// disabled (0x12) reports UserLockedOut.
         /// </summary>
         public static UserPasswordStatus GetUserPasswordStatus(Int32 userAccountControl, Int64 passwordLastSet, Int32 passwordMaxAge)
         {
             if (UserUtilities.UserIsLockedOut(userAccountControl))
             {
                 return UserPasswordStatus.UserLockedOut;
             }

             if (UserUtilities.UserIsDisabled(userAccountControl))
             {
                 return UserPasswordStatus.UserDisabled;
             }

             if (!UserUtilities.UserPasswordExpires(userAccountControl))
             {
                 return UserPasswordStatus.PasswordNeverExpires;
             }

           
             Int32 passwordExpiresInDays;
             // When this returns early (no last-set time or no max age), the count stays
             // Int32.MaxValue, so the result below is PasswordExpiring.
             DateTime passwordExpiryDate = UserUtilities.GetPasswordExpirationDate(passwordLastSet, passwordMaxAge, out passwordExpiresInDays);

             // Only the sentinel means expired; any other count, including 0 on the expiry day
             // itself, means expiring.
             if (passwordExpiresInDays == Int32.MinValue)
             {
                 return UserPasswordStatus.PasswordExpired;
             }
             else
             {
                 return UserPasswordStatus.PasswordExpiring;
             }
         }
         /// <summary>
         /// A last-set time of Int64.MaxValue or 0, or a max age of Int32.MinValue, returns
         /// DateTime.MaxValue with the count left at Int32.MaxValue.
         /// </summary>
         public static DateTime GetPasswordExpirationDate(Int64 passwordLastSet, Int32 passwordMaxAgeDays, out Int32 passwordExpiresInDays)
         {
             passwordExpiresInDays = Int32.MaxValue;

             if (passwordLastSet == Int64.MaxValue) //Password never expires
             {
                 return DateTime.MaxValue;
             }

             if (passwordLastSet == 0) //Cant get password last set date - is user locked out?
             {
                 return DateTime.MaxValue;
             }

             if (passwordMaxAgeDays == Int32.MinValue) //No max age policy
             {
                 return DateTime.MaxValue;
             }

             DateTime passwordExpiryDate;
            // FromFileTime yields local time before the days are added.
            DateTime passwordLastSetDate = DateTime.FromFileTime(passwordLastSet);
            // .Date drops the time of day: a password set 10 days ago at 15:00 with a 42-day
            // maximum expires at midnight 32 days from today.
            passwordExpiryDate = passwordLastSetDate.AddDays(passwordMaxAgeDays).Date;


            // The comparison is strict, so the password is not yet expired on the expiry date
            // itself.
            if (System.DateTime.Now.Date > passwordExpiryDate) //Password is expired
            {
                passwordExpiresInDays = Int32.MinValue;
                return passwordExpiryDate;
            }

            // Both values are midnights, so Days is a whole count; the example above gives 32.
            passwordExpiresInDays = (passwordExpiryDate - DateTime.Now.Date).Days;
            return passwordExpiryDate;
         }


        /// <summary>
        /// Numbered as the namespace's UserPasswordStatus, so a stored number means the same
        /// status in both.
        /// </summary>
        public enum UserPasswordStatus
        {
            UserLockedOut = 1,
            UserDisabled = 0,
            PasswordExpired = 4,
            PasswordExpiring = 3,
            PasswordNeverExpires = 2,
            PasswordChangeDetected = 5
        }
    }
}
