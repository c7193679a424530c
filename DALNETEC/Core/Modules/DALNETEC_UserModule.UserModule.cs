/*
 * Registers the user module as service DALNETEC_UserModule, binding IUserModuleService to
 * UserModuleService through ModuleBase and supplying its Token.
 */
using KudySharp.Frameworks.ModuleFramework;

namespace DALNETEC.Core.Modules
{
	/// <summary>
	/// 用户模块
	/// </summary>
	[Module(ServiceName = "DALNETEC_UserModule", ServiceDescription = "提供主数据管理系统的用户相关接口服务")]
	public class UserModule : ModuleBase<UserModule, IUserModuleService, UserModuleService>
	{
		#region Public Instance Properties

		public override string Token
		{
			get { return "YOUR_MODULE_TOKEN"; }
		}

		#endregion
	}
}
