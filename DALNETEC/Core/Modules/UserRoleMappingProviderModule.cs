/*
 * Registers a module for a user-to-role mapping service whose two operations, adding and deleting
 * a mapping keyed by user Id and role Id, each forward to the IUserRoleMappingProvider returned by
 * DataProviderManager, run inside ModuleUtils.TryFunc with this class's logger.
 */
using System;
using KudySharp.Frameworks.ModuleFramework;
using DALNETEC.Core.Data;
using DALNETEC.Core.Data.IProvider;

namespace DALNETEC.Core.Modules
{
	/// <summary>
	/// The generic arguments pair the module with IUserRoleMappingProvider and name
	/// UserRoleMappingProviderService as its implementation.
	/// </summary>
	[Module(ServiceName = "UserRoleMappingProviderService", ServiceDescription = "")]
	public class UserRoleMappingProviderModule : ProviderModuleBase<UserRoleMappingProviderModule, IUserRoleMappingProvider, UserRoleMappingProviderService>
	{
		public override string Token
		{
			get { return "1762e2a62a4842c23e9fdea68df6a2a1711be3576a363535"; }
		}
	}

	public sealed class UserRoleMappingProviderService : IUserRoleMappingProvider
	{
		/// <summary>
		/// Static logger shared by every TryFunc call in this class.
		/// </summary>
		private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();
		
		#region IUserRoleMappingProvider 成员
		
		/// <summary>
		/// 新增一条角色分配信息
		/// </summary>
		/// <param name="userId">用户Id</param>
		/// <param name="roleId">角色Id</param>
		/// <returns>true：成功；false：失败</returns>
		public bool Add(Guid userId, Guid roleId)
		{
			return ModuleUtils.TryFunc<bool>(logger,() =>
			                                 	{
			                                 		// The provider is fetched from DataProviderManager
			                                 		// on each call rather than kept in a field.
			                                 		return DataProviderManager.Get<IUserRoleMappingProvider>().Add(userId, roleId);
			                                 	});
		}
		
		/// <summary>
		/// 根据角色Id和用户Id删除角色分配信息，一条角色分配信息以用户Id和角色Id作为键值来确定
		/// </summary>  
		/// <param name="userId">用户Id</param>
		/// <param name="roleId">角色Id</param>
		/// <returns>true:删除成功；false：删除失败</returns>
		public bool DeleteByUserIdAndRoleId(Guid userId, Guid roleId)
		{
			return ModuleUtils.TryFunc<bool>(logger,() =>
			                                 	{
			                                 		return DataProviderManager.Get<IUserRoleMappingProvider>().DeleteByUserIdAndRoleId(userId, roleId);
			                                 	});
		}
		
		#endregion
	}
}
