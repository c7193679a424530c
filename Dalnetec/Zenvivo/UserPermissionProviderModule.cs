/*
 * Exposes user-permission reads and writes as a provider module. The module class supplies a Token
 * and ServiceName for its generic base, which pairs IUserPermissionProvider with the service
 * class. The service forwards each call to the IUserPermissionProvider returned by
 * DataProviderManager, wrapped in ZenvivoUtils.TryFunc.
 */
using Dalnetec.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Utility;
using System;

namespace Dalnetec.Zenvivo
{
    public sealed class UserPermissionProviderModule : DalnetecProviderModuleBase<IUserPermissionProvider, UserPermissionProviderService>
    {
        public override string Token => "89fbfe5fc86b313e7e81c6870a676617edbc8c5942333336414332423836";

        public override string ServiceName => "UserPermissionProviderService";
    }

    /// <summary>
    /// Implements the same interface it delegates to, so it adds only the TryFunc wrapping around
    /// the data provider's own behaviour.
    /// </summary>
    public sealed class UserPermissionProviderService : IUserPermissionProvider
    {
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();

        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string permissionJsonData)
        {
            // Each call goes through ZenvivoUtils.TryFunc with this class's logger, so failures are
            // logged in one shared place instead of per method.
            return ZenvivoUtils.TryFunc(logger, () =>
            {
                // The data provider is fetched on every call rather than cached, so the only field
                // this class holds is the static logger.
                return DataProviderManager.Get<IUserPermissionProvider>().AddOrEditByUserIdAndSystemId(userId, systemId, permissionJsonData);
            });
        }

        public UserPermissionModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return ZenvivoUtils.TryFunc(logger, () =>
            {
                return DataProviderManager.Get<IUserPermissionProvider>().GetByUserIdAndSystemId(userId, systemId);
            });
        }
    }
}
