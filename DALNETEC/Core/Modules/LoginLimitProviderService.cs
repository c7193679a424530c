/*
 * Implements ILoginLimitProvider by handing each call to the ILoginLimitProvider that
 * DataProviderManager returns, wrapped in ModuleUtils.TryFunc with this class's logger.
 */
using DALNETEC.Core.Data;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;
using System;
namespace DALNETEC.Core.Modules
{
    public sealed class LoginLimitProviderService : ILoginLimitProvider
    {
        /// <summary>
        /// A single static logger is shared by every instance and passed to each TryFunc call.
        /// </summary>
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();

        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, bool loginEnabled,
            bool ipLimited, string allowedIpSet, bool timeLimited,TimeSpan allowedBeginTime,TimeSpan allowedEndTime)
        {
            // The provider is fetched from DataProviderManager on every call and is never stored
            // in a field.
            return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<ILoginLimitProvider>().AddOrEditByUserIdAndSystemId(userId,systemId,loginEnabled,ipLimited,allowedIpSet,timeLimited,allowedBeginTime,allowedEndTime));
        }

        public LoginLimitModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<ILoginLimitProvider>().GetByUserIdAndSystemId(userId,systemId));
        }
    }
}
