/*
 * Reads the ZENVIVO address from app settings, encrypts and decrypts strings with AES, and makes a
 * salted SHA-1 password hash. Both AES paths get their key from CreateAes. AESEncrypt puts a
 * random IV ahead of the ciphertext, and AESDecrypt reads it back from there, so it only decrypts
 * AESEncrypt output made with the same setting and key.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using KudySharp.Utility;

namespace Dalnetec.Utility
{
    /// <summary>
    /// 应用工具：ZENVIVO 地址、AES 加解密、用户密码与盐
    /// </summary>
    public static class AppUtils
    {
        private static string _Dalnetec_ZENVIVO = null;
        /// <summary>
        /// ZENVIVO 地址（host:port）
        /// </summary>
        public static string Dalnetec_ZENVIVO
        {
            get
            {
                if (_Dalnetec_ZENVIVO == null)
                {
                    _Dalnetec_ZENVIVO = ConfigurationManager.AppSettings["Dalnetec.ZENVIVO"] ?? "127.0.0.1:12321";
                }
                return _Dalnetec_ZENVIVO;
            }
        }

        /// <summary>
        /// AES 加密，密钥取自配置 Dalnetec.AESKey（Web 与 ZENVIVO 主机须相同）
        /// </summary>
        public static string AESEncrypt(string plainText)
        {
            return AESEncrypt(plainText, string.Empty);
        }

        /// <summary>
        /// AES 加密，密钥由配置的密钥与 key 共同得出；结果为 Base64（IV + 密文）
        /// </summary>
        public static string AESEncrypt(string plainText, string key)
        {
            using (Aes aes = CreateAes(key))
            {
                // A new random IV makes equal plaintexts encrypt differently. It is written first,
                // unencrypted, so AESDecrypt can take the first 16 bytes back.
                aes.GenerateIV();
                using (var stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
                        crypto.Write(bytes, 0, bytes.Length);
                    }
                    // ToArray runs after the CryptoStream is disposed, because disposing writes
                    // the last padded block. For example, a 5-byte text gives 16 IV bytes plus 16
                    // cipher bytes, which is 44 Base64 characters.
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }

        /// <summary>
        /// AES 解密；密文无效时返回空串
        /// </summary>
        public static string AESDecrypt(string cipherText)
        {
            return AESDecrypt(cipherText, string.Empty);
        }

        /// <summary>
        /// AES 解密；密文或密钥不符时返回空串
        /// </summary>
        public static string AESDecrypt(string cipherText, string key)
        {
            // Every failure returns an empty string: bad Base64, input shorter than the IV, a
            // padding error, or a missing AESKey setting, which AESEncrypt throws for instead. A
            // null plaintext also round-trips to an empty string.
            try
            {
                byte[] data = Convert.FromBase64String(cipherText ?? string.Empty);
                using (Aes aes = CreateAes(key))
                {
                    byte[] iv = new byte[aes.BlockSize / 8];
                    Array.Copy(data, iv, iv.Length);
                    aes.IV = iv;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                        return Encoding.UTF8.GetString(plain);
                    }
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 生成新的随机盐，以及 SHA1(password + salt) 的十六进制散列
        /// </summary>
        public static void CreateUserPasswordAndSalt(string password, out string passwordHash, out string passwordSalt)
        {
            passwordSalt = Crypto.CreateSaltToHexString(16);
            using (SHA1 sha1 = SHA1.Create())
            {
                // The salt is new on each call, so checking a password means hashing it again with
                // the stored salt. A null password concatenates as empty.
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(password + passwordSalt));
                // BitConverter gives uppercase pairs joined by dashes; removing the dashes leaves
                // 40 hex characters for the 20-byte hash.
                passwordHash = BitConverter.ToString(hash).Replace("-", "");
            }
        }

        private static Aes CreateAes(string key)
        {
            string appKey = ConfigurationManager.AppSettings["Dalnetec.AESKey"];
            if (string.IsNullOrEmpty(appKey))
            {
                throw new ConfigurationErrorsException("The setting Dalnetec.AESKey is missing.");
            }
            Aes aes = Aes.Create();
            using (SHA256 sha256 = SHA256.Create())
            {
                // SHA-256 yields 32 bytes, so the cipher is AES-256. A null key and an empty key
                // both hash appKey + "|" and so give the same key.
                aes.Key = sha256.ComputeHash(Encoding.UTF8.GetBytes(appKey + "|" + key));
            }
            return aes;
        }
    }
}
