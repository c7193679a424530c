/*
 * Hosts the server lookup contract, binding it to ServerApiService through the ModuleBase type
 * arguments, and checks each incoming channel against an IP allow-list from host configuration
 * before deferring to the base verification.
 */
using KudySharp.Frameworks.ModuleFramework;
using DALNETEC.Core.Data;
using DALNETEC.Core.Data.IProvider;
using System;
using System.Linq;

namespace DALNETEC.Core.Modules
{
    [Module(ServiceName = "ServerApiService", ServiceDescription = "提供主数据管理系统的服务器信息相关接口服务")]
    public class ServerApiModule : ModuleBase<ServerApiModule, IServerApiService, ServerApiService>
    {
        public override string Token
        {
            get { return "YOUR_MODULE_TOKEN"; }
        }

        /// <summary>
        /// The allow-list check runs first, and base.VerifyChannel is reached only when it passes.
        /// </summary>
        public override VerifyChannelResult VerifyChannel(ChannelContext channelContext)
        {
            var config = ModuleManager.ModuleHost.GetConfig();
            var connectIp = ChannelContext.GetCurrentRemoteEndpointAddress(true);
            var remoteEndpointAddress = ChannelContext.GetCurrentRemoteEndpointAddress(false);
            var allowedConnectIps = config["ServerApiModuleAllowedConnectIpSet"];

            // The exact value "*" turns the IP check off, so any address continues to the base
            // check.
            if (allowedConnectIps != "*")
            {
                var ipList = allowedConnectIps.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();

                // Matching is exact string equality, so an entry is never treated as a range or
                // pattern. A value that splits into no entries (for example "" or "||") rejects
                // every caller.
                if (ipList.Count == 0 || !ipList.Exists(ip => ip == connectIp))
                {
                    return new VerifyChannelResult(false, "IP(\"" + connectIp + "\") is not allowed to connect ServerApiModule on ZENVIVO.");
                }
            }

            return base.VerifyChannel(channelContext);

        }
    }
}
