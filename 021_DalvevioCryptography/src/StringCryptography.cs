/*
 * Encrypts a SecureString to base64 AES text and decrypts it back. CreateAes derives the key and
 * IV with PBKDF2 from a constant pass phrase and the given salt. The salted methods use that salt,
 * and the two extension methods use the class's fixed salt. Text must be decrypted with the same
 * salt bytes it was encrypted with, for example a salt from GenerateSalt that is stored next to
 * the text.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Dalvevio.Cryptography
{
    /// <summary>
    /// Reversible encryption of the account passwords kept in the settings files. The key and IV
    /// come from the salt alone, so every process that has the salt can decrypt the text.
    /// </summary>
    public static class StringCryptography
    {
        private const string passPhrase = "Dalvevio.Cryptography.StringCryptography";
        private const int iterations = 1000;
        // Used by EncryptString and DecryptString, which take no salt.
        private static readonly byte[] fixedSalt = Encoding.UTF8.GetBytes("Dalvevio FenveRia fixed salt");

        public static byte[] GenerateSalt()
        {
            // Sixteen random bytes, twice the 8-byte minimum that Rfc2898DeriveBytes accepts; as
            // base64 they make 24 characters.
            byte[] salt = new byte[16];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            return salt;
        }

        public static string EncryptStringWithSalt(SecureString input, byte[] salt)
        {
            // The secret is a plain managed string while this call runs. Its UTF-8 bytes are what
            // gets encrypted, so DecryptStringWithSalt decodes with UTF-8 as well.
            byte[] plain = Encoding.UTF8.GetBytes(ToInsecureString(input));
            using (Aes aes = CreateAes(salt))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                // With the default CBC mode and PKCS7 padding, a 5-byte password pads to 16 bytes
                // and comes out as 24 base64 characters. The same text and salt always give the
                // same output.
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static SecureString DecryptStringWithSalt(string encryptedData, byte[] salt)
        {
            byte[] cipher = Convert.FromBase64String(encryptedData);
            using (Aes aes = CreateAes(salt))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                // A wrong salt or altered text usually fails the padding check and throws a
                // CryptographicException. Input that is not base64 throws earlier, at
                // FromBase64String.
                return ToSecureString(Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length)));
            }
        }

        public static string EncryptString(this SecureString input)
        {
            return EncryptStringWithSalt(input, fixedSalt);
        }

        public static SecureString DecryptString(this string encryptedData)
        {
            return DecryptStringWithSalt(encryptedData, fixedSalt);
        }

        public static SecureString ToSecureString(this string input)
        {
            SecureString secure = new SecureString();
            foreach (char c in input)
            {
                secure.AppendChar(c);
            }
            // Made read-only so a receiver cannot append to the secret. An empty input gives an
            // empty SecureString.
            secure.MakeReadOnly();
            return secure;
        }

        public static string ToInsecureString(this SecureString input)
        {
            IntPtr ptr = Marshal.SecureStringToBSTR(input);
            try
            {
                return Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                // Runs even if the copy throws, so the unmanaged copy is zeroed before it is
                // freed.
                Marshal.ZeroFreeBSTR(ptr);
            }
        }

        private static Aes CreateAes(byte[] salt)
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(passPhrase, salt, iterations))
            {
                // Key and IV are consecutive slices of one derived stream: the first 32 bytes form
                // an AES-256 key and the next 16 form the IV. Swapping these two calls would
                // change every ciphertext.
                aes.Key = derive.GetBytes(32);
                aes.IV = derive.GetBytes(16);
            }
            return aes;
        }
    }
}
