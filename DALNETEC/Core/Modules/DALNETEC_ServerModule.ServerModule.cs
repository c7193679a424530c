/*
 * Registers the server service contract and its implementation as a module under a fixed service
 * name, with a constant token.
 */
using KudySharp.Frameworks.ModuleFramework;
namespace DALNETEC.Core.Modules
{
    [Module(ServiceName = "DALNETEC_ServerModule", ServiceDescription="提供主数据管理系统的服务器信息相关接口服务" )] 
    public class ServerModule : ModuleBase<ServerModule, IServerService , ServerService>
    {
        public override string Token
        {
            get { return "YOUR_MODULE_TOKEN"; }
        }
        
    }
}
