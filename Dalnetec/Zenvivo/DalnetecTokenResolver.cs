/*
 * Issues and checks service tokens as salted SHA1 hashes of a fixed inner salt joined with the
 * service name. VerifyToken hashes the same joined input, so the issuing and checking sides must
 * share InnerSalt and use the same service name.
 */
using System;
using KudySharp.Utility;
using KudySharp.Frameworks.WcfModuleFramework;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// 令牌解析器
    /// <para>创建日期：2016-05-05；修改日期：2016-05-05</para>
    /// </summary>
    public sealed class DalnetecTokenResolver : TokenResolverBase<DalnetecTokenResolver>
    {
        private const string InnerSalt = "<INNER_SALT_PLACEHOLDER>";
        /// <summary>
        /// 生成令牌
        /// </summary>
        /// <param name="serviceName">服务视图/路由</param>
        /// <returns>令牌</returns>
        public override string GenerateToken(string serviceName)
        {
            var salt = Crypto.CreateSaltToHexString(5);
            // The salt from Crypto.CreateSaltToHexString(5) is passed to the hash helper, and the
            // resulting hex token is lower-cased.
            return Crypto.ComputeSaltedHashToHexString(InnerSalt + serviceName, "SHA1", salt).ToLower();
        }

        /// <summary>
        /// 验证令牌合法性
        /// </summary>
        /// <param name="serviceName">服务视图/路由</param>
        /// <param name="tokenToVerify">令牌</param>
        /// <returns>bool</returns>
        public override bool VerifyToken(string serviceName, string tokenToVerify)
        {
            return Crypto.VerifySaltedHashInHexString(InnerSalt + serviceName, "SHA1", tokenToVerify);
        }
    }
}
