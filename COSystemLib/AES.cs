/*
 * Encrypts and decrypts strings with AES-256 in CBC mode with PKCS7 padding. Ciphertext is
 * exchanged as Base64 and plaintext as UTF-8. Both directions build their cipher through Create,
 * so one key string always yields the same key and IV, which is what lets Decrypt reverse Encrypt.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace COSystemLib
{
    /// <summary>
    /// AES 加解密：密钥为 32 个字符（AES-256，CBC，向量取密钥前 16 个字节），密文为 Base64
    /// </summary>
    public static class AES
    {
        public static string Encrypt(string text, string key)
        {
            using (Aes aes = Create(key))
            using (ICryptoTransform t = aes.CreateEncryptor())
            {
                // A null text is encrypted as the empty string, which after padding is one 16-byte
                // block.
                byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
                return Convert.ToBase64String(t.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>解密；密文不对时抛出异常</summary>
        public static string Decrypt(string text, string key)
        {
            using (Aes aes = Create(key))
            using (ICryptoTransform t = aes.CreateDecryptor())
            {
                // Text that is not valid Base64 throws FormatException here, before any decryption
                // is tried.
                byte[] data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(t.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static Aes Create(string key)
        {
            // The key's UTF-8 bytes are cut or zero-filled to exactly 32 bytes. A 10-byte key
            // leaves bytes 10–31 zero, and a 40-byte key loses its last 8 bytes. Non-ASCII
            // characters take several bytes each, so "32 characters" means 32 bytes only for ASCII
            // keys.
            byte[] k = new byte[32];
            byte[] given = Encoding.UTF8.GetBytes(key ?? string.Empty);
            Array.Copy(given, k, Math.Min(given.Length, k.Length));
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = k;
            byte[] iv = new byte[16];
            // Encrypt and Decrypt derive the IV the same way, so no IV travels with the
            // ciphertext.
            Array.Copy(k, iv, 16);
            aes.IV = iv;
            return aes;
        }
    }
}
