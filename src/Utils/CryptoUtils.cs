using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace JalneLia.Utils
{
    /// <summary>
    /// Encrypts the case token sent to the Intuitim API. AES with a key derived from the
    /// IntuitimKey setting and an IV derived from that key, placed before the cipher text, so the
    /// same text always gives the same token; the result is base64url, so it can be put in a query
    /// string as it is.
    /// </summary>
    public static class CryptoUtils
    {
        public static string EncryptAndEncode(string plainText)
        {
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            using (MD5 md5 = MD5.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["IntuitimKey"]));
                aes.IV = md5.ComputeHash(aes.Key);
                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                byte[] cipher;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                }
                byte[] result = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, result, aes.IV.Length, cipher.Length);
                return Convert.ToBase64String(result).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            }
        }
    }
}
