using System;
using Dalnetec.IDataProvider;

namespace Dalnetec.Zenvivo
{
    public sealed class UserRoleMappingProviderModule : DalnetecProviderModuleBase<IUserRoleMappingProvider, UserRoleMappingProviderService>
    {
        public override string Token => "f220347532b44f07846c8f329d7164e7d4ce6fc643374436443746453635";

        public override string ServiceName => "UserRoleMappingProviderService";
    }


    /// <summary>
    /// Thin pass-through that forwards each mapping request to the data store.
    /// </summary>
    public sealed class UserRoleMappingProviderService : IUserRoleMappingProvider
    {
        private static Dalnetec.Utility.LogManager.Logger logger = Dalnetec.Utility.LogManager.GetCurrentClassLogger();

        public bool Add(Guid userId, Guid roleId)
        {
            // Resolves the configured store on every call rather than caching it, so each request
            // goes to whichever store the data provider manager returns at that moment; store
            // failures are logged through TryFunc rather than thrown.
            return ZenvivoUtils.TryFunc(logger, () => Dalnetec.Data.DataProviderManager.Get<IUserRoleMappingProvider>().Add(userId, roleId));
        }

        public bool DeleteByUserIdAndRoleId(Guid userId, Guid roleId)
        {
            return ZenvivoUtils.TryFunc(logger, () => Dalnetec.Data.DataProviderManager.Get<IUserRoleMappingProvider>().DeleteByUserIdAndRoleId(userId, roleId));
        }
    }
}
