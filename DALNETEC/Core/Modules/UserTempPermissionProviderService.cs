/*
 * Reads and writes a user's temporary permissions, keyed by user ID and system ID, and exposes
 * them as a module service. Each method looks up the registered IUserTempPermissionProvider data
 * provider and forwards its arguments unchanged. The call runs inside ModuleUtils.TryFunc with the
 * shared static logger. The module class ties the service to its interface through
 * ProviderModuleBase.
 */
using KudySharp.Frameworks.ModuleFramework;

namespace DALNETEC.Core.Modules
{
    using Data;
    using Data.IProvider;
    using Models;
    using LogManager;
    using System;

    /// <summary>
    /// 用户临时权限服务。
    /// </summary>
    public sealed class UserTempPermissionProviderService : IUserTempPermissionProvider
    {
        /// <summary>
        /// The permission JSON, enabled flag and date range are passed on without checks, and the
        /// Boolean result comes from the data provider by way of TryFunc.
        /// </summary>
        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, String permissionJsonData, bool enabled, DateTime beginDate, DateTime endDate)
        {
            return ModuleUtils.TryFunc(_logger, () =>
            {
                // The provider is fetched inside the lambda on every call and is never kept in a
                // field.
                var userTempPermissionProvider = DataProviderManager.Get<IUserTempPermissionProvider>();
                return userTempPermissionProvider.AddOrEditByUserIdAndSystemId(userId, systemId, permissionJsonData, enabled,
                                                                       beginDate, endDate);
            });
        }

        public UserTempPermissionModel GetByUserIdAndSystemId(Guid userId,Guid systemId)
        {
            return ModuleUtils.TryFunc(_logger, () =>
            {
                var userTempPermissionProvider = DataProviderManager.Get<IUserTempPermissionProvider>();
                return userTempPermissionProvider.GetByUserIdAndSystemId(userId, systemId);
            });
        }

        #region 私有字段

        /// <summary>
        /// 日志记录器
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        #endregion
    }

    /// <summary>
    /// 用户临时权限模块
    /// </summary>
    [Module(ServiceName = "UserTempPermissionProviderService", ServiceDescription = "")]
    public class UserTempPermissionProviderModule : ProviderModuleBase<UserTempPermissionProviderModule, IUserTempPermissionProvider, UserTempPermissionProviderService>
    {
        public override string Token { get { return "119d3a3dce1692f982d2bd8bf8f1d898eeb9c3bc683473"; } }
    }
}
