/*
 * Serves user permission reads and writes as a module service. The module class binds the
 * IUserPermissionProvider contract to UserPermissionProviderService. Each service call fetches the
 * registered IUserPermissionProvider from DataProviderManager and passes its arguments through
 * ModuleUtils.TryFunc with the shared logger.
 */
using KudySharp.Frameworks.ModuleFramework;
using DALNETEC.Core.Data;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.LogManager;
using DALNETEC.Core.Models;
using System;

namespace DALNETEC.Core.Modules
{
    [Module(ServiceName = "UserPermissionProviderService", ServiceDescription = "")]
    public class UserPermissionProviderModule : ProviderModuleBase<UserPermissionProviderModule, IUserPermissionProvider, UserPermissionProviderService>
    {
        /// <summary>
        /// Returns the same fixed string on every read.
        /// </summary>
        public override string Token
        {
            get { return "2653435b853465b2e1624608a3063f2e967ce58b64736633"; }
        }
    }

    public sealed class UserPermissionProviderService : IUserPermissionProvider
    {
        /// <summary>
        /// Static, so all service instances share this logger in their TryFunc calls.
        /// </summary>
        private static Logger logger = LogManager.LogManager.GetCurrentClassLogger();

        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string permissionJsonData)
        {
            // The provider is looked up anew on each call rather than held in a field.
            return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IUserPermissionProvider>().AddOrEditByUserIdAndSystemId(userId, systemId, permissionJsonData));
        }

        public UserPermissionModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IUserPermissionProvider>().GetByUserIdAndSystemId(userId, systemId));
        }
    }
}
