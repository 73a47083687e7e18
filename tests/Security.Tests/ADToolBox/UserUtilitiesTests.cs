/*
 * Checks UserUtilities' password arithmetic and its impersonation wrapper. The status tests pass
 * userAccountControl flags, a pwdLastSet value in Windows file time and a maximum password age of
 * 42 days, and they show which condition wins when several hold.
 */
using System;
using System.Security.Principal;
using SYSATRO.ADToolBox;
using Xunit;

namespace Security.Tests.ADToolBox
{
    public class UserUtilitiesTests
    {
        /// <summary>
        /// The normal-account flag of userAccountControl. The values 0x2, 0x10 and 0x10000 used
        /// below are the disabled, locked-out and password-never-expires flags.
        /// </summary>
        private const int Normal = 0x200;

        [Fact]
        public void PasswordStatusBranchesInOrder()
        {
            long setToday = DateTime.Now.ToFileTime();
            // Locked out wins over disabled, and disabled wins over never-expires. Never-expires
            // holds even with pwdLastSet 0. A password set 43 days ago has expired against a
            // 42-day age, and pwdLastSet 0 without the never-expires flag counts as expiring.
            Assert.Equal(UserUtilities.UserPasswordStatus.UserLockedOut, UserUtilities.GetUserPasswordStatus(Normal | 0x10 | 0x2, setToday, 42));
            Assert.Equal(UserUtilities.UserPasswordStatus.UserDisabled, UserUtilities.GetUserPasswordStatus(Normal | 0x2 | 0x10000, setToday, 42));
            Assert.Equal(UserUtilities.UserPasswordStatus.PasswordNeverExpires, UserUtilities.GetUserPasswordStatus(Normal | 0x10000, 0, 42));
            Assert.Equal(UserUtilities.UserPasswordStatus.PasswordExpiring, UserUtilities.GetUserPasswordStatus(Normal, setToday, 42));
            Assert.Equal(UserUtilities.UserPasswordStatus.PasswordExpired, UserUtilities.GetUserPasswordStatus(Normal, DateTime.Now.AddDays(-43).ToFileTime(), 42));
            Assert.Equal(UserUtilities.UserPasswordStatus.PasswordExpiring, UserUtilities.GetUserPasswordStatus(Normal, 0, 42));
            // The nested enum and the top-level UserPasswordStatus give these members the same
            // numbers.
            Assert.Equal((int)UserPasswordStatus.UserLockedOut, (int)UserUtilities.GetUserPasswordStatus(Normal | 0x10, setToday, 42));
            Assert.Equal((int)UserPasswordStatus.UserDisabled, (int)UserUtilities.GetUserPasswordStatus(Normal | 0x2, setToday, 42));
        }

        [Fact]
        public void PasswordExpirationDate()
        {
            int days;
            // A password set two days ago at 15:30 with a 42-day age expires today plus 40 days at
            // midnight, so the time of day is dropped, and 40 days remain.
            DateTime setAt = DateTime.Now.Date.AddDays(-2).AddHours(15.5);
            Assert.Equal(DateTime.Now.Date.AddDays(40), UserUtilities.GetPasswordExpirationDate(setAt.ToFileTime(), 42, out days));
            Assert.Equal(40, days);
            // A pwdLastSet of long.MaxValue, or an age of int.MinValue, gives DateTime.MaxValue.
            // The first case also reports int.MaxValue days.
            Assert.Equal(DateTime.MaxValue, UserUtilities.GetPasswordExpirationDate(long.MaxValue, 42, out days));
            Assert.Equal(int.MaxValue, days);
            Assert.Equal(DateTime.MaxValue, UserUtilities.GetPasswordExpirationDate(setAt.ToFileTime(), int.MinValue, out days));
        }

        [Fact]
        public void ConstrainedDelegationWrapperImpersonatesUntilDisposed()
        {
            string before = WindowsIdentity.GetCurrent().Name;
            // Inside the using block the current Windows identity belongs to root@localhost, and
            // disposing the wrapper restores the previous identity. Names with two at signs, or
            // with an empty user part, throw ApplicationException.
            using (new ConstrainedDelegationWrapper("root@localhost"))
            {
                Assert.NotEqual(before, WindowsIdentity.GetCurrent().Name);
            }
            Assert.Equal(before, WindowsIdentity.GetCurrent().Name);
            Assert.Throws<ApplicationException>(() => new ConstrainedDelegationWrapper("a@b@c"));
            Assert.Throws<ApplicationException>(() => new ConstrainedDelegationWrapper("@b"));
        }
    }
}
