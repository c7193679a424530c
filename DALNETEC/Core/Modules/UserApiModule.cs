/*
 * Exposes the user API service as a module and screens each incoming channel by caller IP before
 * passing it to the base verification. VerifyChannel reads the allowed-IP setting from the module
 * host's config: the value "*" lets any caller through, and any other value is treated as a list
 * of permitted callers.
 */
using KudySharp.Frameworks.ModuleFramework;
using System.Linq;

namespace DALNETEC.Core.Modules
{
    [ModuleAttribute(ServiceName = "UserApiService", ServiceDescription = "提供主数据管理系统的用户相关接口服务")]
    public class UserApiModule : ModuleBase<UserApiModule, IUserApiService, UserApiService>
    {
        public override string Token
        {
            get
            {
                return "YOUR_SECURITY_TOKEN";
            }
        }

        public override VerifyChannelResult VerifyChannel(ChannelContext channelContext)
        {
            #region Check if the specified channel is valid.

            var config = ModuleManager.ModuleHost.GetConfig();
            var connectIp = ChannelContext.GetCurrentRemoteEndpointAddress(true);
            var instanceContextRemoteEndpointAddress = ChannelContext.GetCurrentRemoteEndpointAddress(false);

            var allowedIpSetting = config["UserApiModuleAllowedConnectIpSet"];
            // Any setting other than the literal "*" is split on '|' and matched by exact string
            // equality, so "A||B|" yields the two entries A and B, and an empty list rejects every
            // caller.
            if (allowedIpSetting != "*")
            {
                var ipList = allowedIpSetting.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
                if (ipList.Count == 0 || !ipList.Exists(ip => ip == connectIp))
                {
                    return new VerifyChannelResult(false, string.Format(@"IP(""{0}"") is not allowed to connect UserApiModule on ZENVIVO.", connectIp));
                }
            }

            #endregion

            // Reached only when the IP check passed or was switched off, and the base
            // verification's result is returned unchanged.
            return base.VerifyChannel(channelContext);
        }
    }
}
