/*
 * Exposes storage of temporary permissions, keyed by user and system, through a service that
 * passes each call to the IUserTempPermissionProvider found via Data.DataProviderManager. Each
 * call runs inside ZenvivoUtils.TryFunc with a shared logger. A module class pairs the interface
 * with this service under a fixed token and service name.
 */
using System;

using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Utility;

namespace Dalnetec.Zenvivo
{
    public sealed class UserTempPermissionProviderService : IUserTempPermissionProvider
    {
        /// <summary>
        /// Static, so every instance and both methods share one logger.
        /// </summary>
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// 添加或修改临时权限
        /// </summary>
        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string permissionJsonData, bool enabled, DateTime beginDate, DateTime endDate)
        {
            // Wrapped in ZenvivoUtils.TryFunc with this class's logger, so storage failures are
            // handled and logged here and not in the callers.
            return ZenvivoUtils.TryFunc(logger, () =>
            {
                // The provider is looked up again on each call, not cached, and all six arguments
                // are passed through unchanged.
                return Data.DataProviderManager.Get<IUserTempPermissionProvider>().AddOrEditByUserIdAndSystemId(userId, systemId, permissionJsonData, enabled, beginDate, endDate);
            });
        }

        /// <summary>
        /// 获取
        /// </summary>
        public UserTempPermissionModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return ZenvivoUtils.TryFunc(logger, () =>
            {
                // Same lookup and forwarding as the add path, keyed only by the two ids.
                return Data.DataProviderManager.Get<IUserTempPermissionProvider>().GetByUserIdAndSystemId(userId, systemId);
            });
        }
    }

    /// <summary>
    /// The generic arguments bind the interface to the service type above; both overrides return
    /// constant strings.
    /// </summary>
    public sealed class UserTempPermissionProviderModule : DalnetecProviderModuleBase<IUserTempPermissionProvider, UserTempPermissionProviderService>
    {
        public override string Token
        {
            get { return "10dabafb805c53d89d6bd2f15681fde83ee67b9841414242333144333632"; }
        }
        public override string ServiceName
        {
            get { return "UserTempPermissionProviderService"; }
        }
    }
}
