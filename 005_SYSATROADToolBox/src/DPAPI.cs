namespace SYSATRO.ConfigurationToolBox {
  using System;
  using System.Security.Cryptography;
  using System.Text;

  /// <summary>
  /// Decrypts configuration values protected with the Windows Data Protection API for the local
  /// machine: base64 text of the protected UTF-8 bytes.
  /// </summary>
  public static class DPAPI {

    public static string Decrypt(string encryptedText) {
      if (encryptedText == null) {
        throw new ArgumentNullException("encryptedText");
      }
      byte[] plain = ProtectedData.Unprotect(Convert.FromBase64String(encryptedText), null, DataProtectionScope.LocalMachine);
      return Encoding.UTF8.GetString(plain);
    }
  }
}
