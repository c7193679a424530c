/*
 * Holds the check shared by all modules: a channel is accepted only when the call context carries
 * a non-empty SystemId. The API and provider verifiers run this check before their own.
 */
using System;
using System.Collections.Specialized;
using System.ServiceModel.Channels;

using KudySharp.Utility;
using KudySharp.Frameworks.WcfModuleFramework;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// 全局通道验证
    /// <para>创建日期：2016-05-05；修改日期：2016-05-05</para>
    /// </summary>
    public class DalnetecGlobalChannelVerifier : ChannelVerifierBase<DalnetecGlobalChannelVerifier>
    {
        #region 覆盖方法

        public override VerifyChannelResult VerifyChannel(object contextState, Message message)
        {
            DalnetecChannelContext dalnetecContext = contextState as DalnetecChannelContext;
            NameValueCollection config = dalnetecContext.GetConfig();

            string connectIp = dalnetecContext.GetRemoteEndpointAddress(true);

            // The SystemId getter maps an absent value to Guid.Empty, so a missing id and an
            // explicit empty id are rejected alike.
            if (dalnetecContext.SystemId == Guid.Empty)
            {
                return new VerifyChannelResult(false, "SystemId is empty.");
            }

            return VerifyChannelResult.Valid;
        }
        #endregion
    }
}
