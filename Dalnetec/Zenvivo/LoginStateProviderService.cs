/*
 * Implements ILoginStateProvider by resolving a provider from DataProviderManager on each call and
 * running that call inside ZenvivoUtils.TryFunc with this class's logger.
 */
using System;
using Dalnetec.IDataProvider;
using Dalnetec.Data;
using Dalnetec.Model;
using static Dalnetec.Utility.LogManager;
using Dalnetec.Utility;
namespace Dalnetec.Zenvivo
{
    public sealed class LoginStateProviderService : ILoginStateProvider
    {

        /// <summary>
        /// Static, so every instance shares it and passes it to each TryFunc call.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        #region ILoginStateProvider 成员

        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string nowLoginIp, DateTime nowLoginDate,string password,string passwordSalt)
        {
            // Passes all six arguments through unchanged and returns whatever TryFunc yields for
            // the resolved provider's call.
            return ZenvivoUtils.TryFunc(logger,
                   () => DataProviderManager.Get<ILoginStateProvider>().AddOrEditByUserIdAndSystemId(userId, systemId, nowLoginIp, nowLoginDate, password, passwordSalt));
        }

        public LoginStateModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return ZenvivoUtils.TryFunc(logger,
                () => DataProviderManager.Get<ILoginStateProvider>().GetByUserIdAndSystemId(userId, systemId));
        }

        #endregion
    }
}
