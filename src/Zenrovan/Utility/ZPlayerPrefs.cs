/*
 * Stores ints in PlayerPrefs with both key and value encrypted by AES-CBC, using a key hashed from
 * a fixed string and an IV hashed from that key. Because the IV never changes, the same text
 * always encrypts to the same base64, so GetInt finds an entry by encrypting its key again.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Zenrovan.Utility
{
    /// <summary>
    /// Int preferences kept in PlayerPrefs with their key and value encrypted (AES)
    /// </summary>
    public static class ZPlayerPrefs
    {
        private static readonly byte[] secret = SHA256.HashData(Encoding.UTF8.GetBytes("Zenrovan.ZPlayerPrefs"));

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetString(Encrypt(key), Encrypt(value.ToString(CultureInfo.InvariantCulture)));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string stored = PlayerPrefs.GetString(Encrypt(key), null);
            // A stored value that fails to decrypt or to parse as an int throws.
            return stored == null ? defaultValue : int.Parse(Decrypt(stored), CultureInfo.InvariantCulture);
        }

        private static string Encrypt(string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = secret;
                // SHA-256 gives 32 bytes, so AES-256; MD5 gives the 16 bytes CBC needs for its IV.
                return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), MD5.HashData(secret)));
            }
        }

        private static string Decrypt(string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = secret;
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), MD5.HashData(secret)));
            }
        }
    }
}
