/*
 * Registers a user-role mapping service under a fixed token and service name. The service
 * implements each add and delete by forwarding it to the IUserRoleMappingProvider that
 * DataProviderManager returns, run through ZenvivoUtils.TryFunc with the class logger.
 */
using System;
using Dalnetec.IDataProvider;

namespace Dalnetec.Zenvivo
{
    public sealed class UserRoleMappingProviderModule : DalnetecProviderModuleBase<IUserRoleMappingProvider, UserRoleMappingProviderService>
    {
        public override string Token => "c5e2ccd10ad96b2249779a6362c2f1efdaf1b5c239324132383742453836";

        public override string ServiceName => "UserRoleMappingProviderService";
    }


    public sealed class UserRoleMappingProviderService : IUserRoleMappingProvider
    {
        private static Dalnetec.Utility.LogManager.Logger logger = Dalnetec.Utility.LogManager.GetCurrentClassLogger();

        public bool Add(Guid userId, Guid roleId)
        {
            // The provider is fetched anew on each call, inside the lambda, so the lookup and the
            // add both run under TryFunc.
            return ZenvivoUtils.TryFunc(logger, () => Dalnetec.Data.DataProviderManager.Get<IUserRoleMappingProvider>().Add(userId, roleId));
        }

        public bool DeleteByUserIdAndRoleId(Guid userId, Guid roleId)
        {
            return ZenvivoUtils.TryFunc(logger, () => Dalnetec.Data.DataProviderManager.Get<IUserRoleMappingProvider>().DeleteByUserIdAndRoleId(userId, roleId));
        }
    }
}
