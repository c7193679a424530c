/*
 * Restricts API modules by caller address. After the global check passes, the remote endpoint
 * address is compared with the '|'-separated list in ApiModulesAllowedConnectIpSet, and a value of
 * "*" admits every caller.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using System.ServiceModel.Channels;

using KudySharp.Utility;
using KudySharp.Frameworks.WcfModuleFramework;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// Api 通道验证器
    /// <para>创建日期：2016-05-05；修改日期：2016-05-05</para>
    /// </summary>
    public sealed class DalnetecApiChannelVerifier : DalnetecGlobalChannelVerifier
    {
        #region 覆盖方法

        public override VerifyChannelResult VerifyChannel(object contextState, Message message)
        {
            // The global SystemId check runs first, so a request without a SystemId is rejected
            // before its address is looked at.
            VerifyChannelResult result = base.VerifyChannel(contextState, message);
            if (!result.IsValid)
            {
                return result;
            }

            DalnetecChannelContext dalnetecContext = contextState as DalnetecChannelContext;
            NameValueCollection config = dalnetecContext.GetConfig();

            var connectIp = dalnetecContext.GetRemoteEndpointAddress(true);

            var onlyForIps = config["ApiModulesAllowedConnectIpSet"];
            if (onlyForIps != "*")
            {
                // Empty entries are dropped and matching is exact string equality: "a|b|" yields a
                // and b, and an empty setting yields no entries, so every caller is rejected.
                var legalIps = onlyForIps.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                var isInnerRequest = legalIps.Count > 0 && legalIps.Exists(ip => ip == connectIp);
                if (!isInnerRequest)
                {
                    return new VerifyChannelResult(false, $"IP(\"{connectIp}\") is not allowed to connect api modules on ZENVIVO.");
                }
            }
            return VerifyChannelResult.Valid;
        }
        #endregion
    }
}
