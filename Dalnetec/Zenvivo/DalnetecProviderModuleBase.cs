/*
 * Base class for provider modules. It replaces the global verifier with a provider verifier, so
 * calls need both a non-empty SystemId and an allowed caller address.
 */
using KudySharp.Utility;
using KudySharp.Frameworks.WcfModuleFramework;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// Provider 模块基类
    /// <para>创建日期：2016-05-05；修改日期：2016-05-05</para>
    /// </summary>
    /// <typeparam name="TContract">服务类型</typeparam>
    /// <typeparam name="TService">服务实现类型</typeparam>
    public abstract class DalnetecProviderModuleBase<TContract, TService> : DalnetecModuleBase<TContract, TService>
        where TService : TContract, new()
    {
        #region 重写方法
        public override IChannelVerifier ChannelVerifier
        {
            get
            {
                return _providerChannelVerifier;
            }
        }
        #endregion

        /// <summary>
        /// Because this field is static in a generic class, one verifier exists for each closed
        /// pair of TContract and TService, not one for all providers.
        /// </summary>
        private static readonly DalnetecProviderChannelVerifier _providerChannelVerifier = new DalnetecProviderChannelVerifier();
    }
}
