/*
 * Account password states, with numeric values fixed explicitly from 0 to 4.
 */
namespace SYSATRO.ADToolBox {
  public enum UserPasswordStatus {
    UserDisabled = 0,
    UserLockedOut = 1,
    PasswordNeverExpires = 2,
    PasswordExpiring = 3,
    PasswordExpired = 4
  }
}
