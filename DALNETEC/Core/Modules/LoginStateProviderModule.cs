/*
 * Exposes login-state reads and writes as a module service. LoginStateProviderService implements
 * ILoginStateProvider by handing each call to the ILoginStateProvider that DataProviderManager
 * returns, wrapped in ModuleUtils.TryFunc with one shared static logger. LoginStateProviderModule
 * registers that service through ProviderModuleBase and the Module attribute, and returns a fixed
 * token string.
 */
using DALNETEC.Core.Data;
using DALNETEC.Core.Data.IProvider;
using Logger = DALNETEC.Core.LogManager.Logger;
using DALNETEC.Core.Models;
using KudySharp.Frameworks.ModuleFramework;
using System;

namespace DALNETEC.Core.Modules
{
    /// <summary>
    /// 登录状态管理服务模块
    /// </summary>
    public sealed class LoginStateProviderService : ILoginStateProvider
    {
        private static Logger logger = DALNETEC.Core.LogManager.GetCurrentClassLogger();
        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string nowLoginIp, DateTime nowLoginDate, string password, string passwordSalt)
        {
            // The data provider is fetched on every call and not kept in a field, so the service
            // holds no state besides the logger.
            return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<ILoginStateProvider>().AddOrEditByUserIdAndSystemId(userId, systemId, nowLoginIp, nowLoginDate, password, passwordSalt));
        }
        public LoginStateModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<ILoginStateProvider>().GetByUserIdAndSystemId(userId, systemId));
        }
    }

    [Module(ServiceName = nameof(LoginStateProviderService), ServiceDescription = "")]
    public class LoginStateProviderModule : ProviderModuleBase<LoginStateProviderModule, ILoginStateProvider, LoginStateProviderService>
    {
        /// <summary>
        /// The value is a constant literal, identical on every read.
        /// </summary>
        public override string Token
        {
            get
            {
                return "d231c6bc85a5f38c59a8e6370e0c855f0569aec66462";
            }
        }
    }
}
