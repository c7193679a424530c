/*
 * A module host that issues and checks service tokens by hashing a fixed inner salt joined to the
 * service name. It rejects a channel before the base check when DALNETECChannelContext has an
 * empty SystemId or no UserIpAddress.
 */
using KudySharp.Frameworks.ModuleFramework;
using KudySharp.Utility;

namespace DALNETEC.Core.Modules
{
    public class DALNETECModuleHost : ModuleHost
    {
        private const string InnerSalt = "INNER_SALT_PLACEHOLDER";

        public override string GenerateToken(string tokenSalt, string serviceName)
        {
            // The hash input is InnerSalt concatenated with serviceName, tokenSalt is passed as
            // the salt, and the hex result is lowercased before returning.
            string token = Crypto.ComputeSaltedHashToHexString(InnerSalt + serviceName, "SHA1", tokenSalt);
            return token.ToLower();
        }

        public override bool VerifyToken(string token, string serviceName)
        {
            bool result = Crypto.VerifySaltedHashInHexString(InnerSalt + serviceName, "SHA1", token);
            return result;
        }

        public override VerifyChannelResult VerifyChannel(ChannelContext channelContext)
        {
            if (DALNETECChannelContext.SystemId == System.Guid.Empty)
            {
                return new VerifyChannelResult(false, "SystemId is empty.");
            }
            if (string.IsNullOrEmpty(DALNETECChannelContext.UserIpAddress))
            {
                return new VerifyChannelResult(false, "UserIpAddress is empty.");
            }
            return base.VerifyChannel(channelContext);
        }
    }
}
