/*
 * Exposes login-limit reads and writes keyed by user and system, forwarding each call to whichever
 * ILoginLimitProvider the provider manager returns at that moment.
 */
using System;
using Dalnetec.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Zenvivo;
using Dalnetec.Utility;
using Dalnetec.Model;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// Thin service facade: each call resolves the registered ILoginLimitProvider at call time and
    /// runs it through ZenvivoUtils.TryFunc with this class's logger.
    /// </summary>
    public sealed class LoginLimitProviderService : IDataProvider.ILoginLimitProvider
    {
        /// <summary>
        /// Static, so every instance and both methods log through one shared logger.
        /// </summary>
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();

        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, bool loginEnabled, bool ipLimited, string allowedIpSet, bool timeLimited, TimeSpan allowedBeginTime, TimeSpan allowedEndTime)
        {
            // The IP set and time window pass through unchecked here; the result is whatever
            // TryFunc yields for the provider call.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<ILoginLimitProvider>().AddOrEditByUserIdAndSystemId(userId, systemId, loginEnabled, ipLimited, allowedIpSet, timeLimited, allowedBeginTime, allowedEndTime));
        }

        public Dalnetec.Model.LoginLimitModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            // The provider is looked up anew on each call.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<ILoginLimitProvider>().GetByUserIdAndSystemId(userId, systemId));
        }
    }

}
