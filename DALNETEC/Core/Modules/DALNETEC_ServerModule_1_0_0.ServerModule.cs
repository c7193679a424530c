/*
 * Registers the server-information service as a module: the base class takes this module type, the
 * IServerService contract and its ServerService implementation, and the attribute supplies the
 * name and description.
 */
using KudySharp.Frameworks.ModuleFramework;
using System.ServiceModel;

namespace DALNETEC.Core.Modules
{
    /// <summary>
    /// 提供主数据管理系统的服务器信息相关接口服务
    /// </summary>
    [Module(ServiceName = "DALNETEC_ServerModule_1_0_0", ServiceDescription = "提供主数据管理系统的服务器信息相关接口服务")]
    public  class ServerModule:ModuleBase<ServerModule,IServerService,ServerService>
    {
        /// <summary>
        /// 必须重载本属性用于确定程序集的唯一性
        /// </summary>
        public override string Token
        {
            // A constant, so every instance reports the same token.
            get { return "da012bca50cd0ee6762684a87235379aafb93c3c6a74726534676671"; }
        }

    }
}
