using log4net;
using System;
using System.Security.Cryptography;
using System.Text;

namespace AppReg.utils
{
    /// <summary>
    /// Decrypts install codes: the Base64 text of what openssl enc -aes-256-cbc -pbkdf2 writes
    /// </summary>
    public static class DSCryptography
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DSCryptography));
        private const string Passphrase = "AppReg-kod-instalacji";
        private const string Magic = "Salted__";

        /// <summary>
        /// Returns the plain text of the code, or null when the text is no install code
        /// </summary>
        public static string Decrypt(string code)
        {
            try
            {
                // FromBase64String skips the line breaks and spaces left by pasting.
                byte[] bytes = Convert.FromBase64String(code);
                if (bytes.Length < 32 || Encoding.ASCII.GetString(bytes, 0, Magic.Length) != Magic)
                {
                    log.Error("The installation code is too short or has no salt header");
                    return null;
                }

                byte[] salt = new byte[8];
                Array.Copy(bytes, Magic.Length, salt, 0, salt.Length);

                using (var keys = new Rfc2898DeriveBytes(Passphrase, salt, 10000, HashAlgorithmName.SHA256))
                using (var aes = Aes.Create())
                {
                    aes.Key = keys.GetBytes(32);
                    aes.IV = keys.GetBytes(16);
                    using (var decryptor = aes.CreateDecryptor())
                    {
                        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 16, bytes.Length - 16));
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("The installation code cannot be decrypted", ex);
                return null;
            }
        }
    }
}
