/*
 * Checks helpers directly, without the site: salted password hashing, AES with and without a user
 * salt, and error logging to a file named by date.
 */
using System;
using System.IO;
using Dalnetec.Utility;
using KudySharp.Utility;
using Xunit;

namespace Dalnetec.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void PasswordAndSaltAreCheckedAsUserApiServiceChecksThem()
        {
            string hash, salt, hash2, salt2;
            // Two calls with the same password must give different salts and therefore different
            // hashes. The hash is hex SHA1 of the password followed by the salt.
            AppUtils.CreateUserPasswordAndSalt("p@ss 密码", out hash, out salt);
            AppUtils.CreateUserPasswordAndSalt("p@ss 密码", out hash2, out salt2);

            Assert.True(Crypto.VerifyHashInHexString("p@ss 密码" + salt, "SHA1", hash));
            // Changing one character (吗 for 码) must fail verification.
            Assert.False(Crypto.VerifyHashInHexString("p@ss 密吗" + salt, "SHA1", hash));
            Assert.NotEqual(salt, salt2);
            Assert.NotEqual(hash, hash2);
        }

        [Fact]
        public void AesRoundTripsWithAndWithoutTheUserSalt()
        {
            string cipher = AppUtils.AESEncrypt("{\"a\":\"甲\"}");
            Assert.Equal("{\"a\":\"甲\"}", AppUtils.AESDecrypt(cipher));

            string userCipher = AppUtils.AESEncrypt("user-id", "salt-1");
            Assert.Equal("user-id", AppUtils.AESDecrypt(userCipher, "salt-1"));
            // A wrong salt must not return the plain text. Input that is not Base64 decodes to an
            // empty string instead of throwing.
            Assert.NotEqual("user-id", AppUtils.AESDecrypt(userCipher, "salt-2"));
            Assert.Equal("", AppUtils.AESDecrypt("not base64 !"));
        }

        [Fact]
        public void LogManagerWritesTheErrorAndItsInnerException()
        {
            var logger = LogManager.GetCurrentClassLogger();
            Assert.True(logger.IsErrorEnabled);
            logger.Error(new InvalidOperationException("outer failure", new ArgumentException("inner cause")), "while testing");

            // The file is named by the current date inside the logger's folder, and it must hold
            // the message and both exception messages.
            string file = Path.Combine(logger.LogFolder, DateTime.Now.ToString("yyyy-MM-dd") + ".txt");
            string text = File.ReadAllText(file);
            Assert.Contains("while testing", text);
            Assert.Contains("outer failure", text);
            Assert.Contains("inner cause", text);
        }
    }
}
