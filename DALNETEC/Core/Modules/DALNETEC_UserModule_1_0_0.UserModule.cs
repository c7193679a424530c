/*
 * Registers the user service under a module name and description, binding IUserModuleService to
 * UserModuleService and giving the module its token.
 */
using KudySharp.Frameworks.ModuleFramework;

namespace DALNETEC.Core.Modules
{
    [Module(
        ServiceName = "DALNETEC_UserModule_1_0_0",
        ServiceDescription = "提供主数据管理系统的用户相关接口服务"
    )]
    public class UserModule : ModuleBase<UserModule, IUserModuleService, UserModuleService>
    {
        /// <summary>
        ///     获取标识模块的令牌。
        /// </summary>
        public override string Token
        {
            get { return "YOUR_MODULE_TOKEN"; }
        }
    }
}
