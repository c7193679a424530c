// 代替 KudySharp 框架的 Crypto（无包源提供）：只含项目调用到的成员，行为按调用方推定。
// 文本一律按 UTF-8 取字节；十六进制为大写。
using System;
using System.Security.Cryptography;
using System.Text;

namespace KudySharp.Utility
{
    public static class Crypto
    {
        /// <summary>
        /// 比较 hex(Hash(text)) 与给定的十六进制串（不区分大小写）
        /// </summary>
        public static bool VerifyHashInHexString(string text, string hashAlgorithmName, string expectedHashHex)
        {
            return string.Equals(ComputeHashToHexString(text, hashAlgorithmName), expectedHashHex, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 随机字节的大写十六进制串
        /// </summary>
        public static string CreateSaltToHexString(int byteCount)
        {
            byte[] bytes = new byte[byteCount];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return ToHex(bytes);
        }

        /// <summary>
        /// hex(Hash(text + salt)) 后接盐串 ASCII 字节的十六进制
        /// </summary>
        public static string ComputeSaltedHashToHexString(string text, string hashAlgorithmName, string salt)
        {
            return ComputeHashToHexString(text + salt, hashAlgorithmName) + ToHex(Encoding.ASCII.GetBytes(salt));
        }

        /// <summary>
        /// 拆出散列之后的盐串，重算并比较（不区分大小写）
        /// </summary>
        public static bool VerifySaltedHashInHexString(string text, string hashAlgorithmName, string saltedHashHex)
        {
            int hashLength = ComputeHashToHexString("", hashAlgorithmName).Length;
            if (saltedHashHex == null || saltedHashHex.Length < hashLength || (saltedHashHex.Length - hashLength) % 2 != 0)
            {
                return false;
            }
            string saltHex = saltedHashHex.Substring(hashLength);
            byte[] saltBytes = new byte[saltHex.Length / 2];
            for (int i = 0; i < saltBytes.Length; i++)
            {
                if (!byte.TryParse(saltHex.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out saltBytes[i]))
                {
                    return false;
                }
            }
            return string.Equals(ComputeSaltedHashToHexString(text, hashAlgorithmName, Encoding.ASCII.GetString(saltBytes)), saltedHashHex, StringComparison.OrdinalIgnoreCase);
        }

        private static string ComputeHashToHexString(string text, string hashAlgorithmName)
        {
            using (HashAlgorithm algorithm = HashAlgorithm.Create(hashAlgorithmName))
            {
                return ToHex(algorithm.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")));
            }
        }

        private static string ToHex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", "");
        }
    }
}
