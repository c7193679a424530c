/*
 * Hosts modules with DalnetecTokenResolver as the token resolver, returned as its shared singleton
 * instance. The port configuration manager is overridden but only returns the base implementation,
 * so port handling is left as the base defines it.
 */
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Description;

using KudySharp.Utility;
using KudySharp.Frameworks.WcfModuleFramework;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// 模块启动类
    /// <para>创建日期：2016-05-05；修改日期：2016-05-05</para>
    /// </summary>
    public sealed class DalnetecModuleHost : ModuleHost
    {
        #region 构造函数
        public DalnetecModuleHost()
        {
        }
        #endregion

        #region 覆盖方法
        public override ITokenResolver TokenResolver
        {
            get
            {
                return TokenResolverBase<DalnetecTokenResolver>.Instance;
            }
        }

        public override IPortConfigManager PortConfigManager
        {
            get
            {
                return base.PortConfigManager;
            }
        }
        #endregion
    }
}
