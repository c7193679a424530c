/*
 * Wraps login-state storage behind the service context: each method opens a channel to
 * ILoginStateProvider through LoginStateProviderModule, runs one provider call and returns its
 * result.
 */
using System;
using DALNETEC.Core.Modules;
using DALNETEC.Core.Models;
using DALNETEC.Core.Data;
using DALNETEC.Core.Data.IProvider;

namespace DALNETEC.Business
{
    internal static class LoginStateService
    {
        /// <summary>
        /// Passes IP, time, password and salt to the provider unchanged and returns its bool
        /// result.
        /// </summary>
        public static bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string nowLoginIp, DateTime nowLoginDate, string password, string passwordSalt)
        {
            return ServiceContext.Current.CreateChannel<LoginStateProviderModule, ILoginStateProvider, bool>(client => client.AddOrEditByUserIdAndSystemId(userId, systemId, nowLoginIp, nowLoginDate, password, passwordSalt));
        }

        public static LoginStateModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return ServiceContext.Current.CreateChannel<LoginStateProviderModule, ILoginStateProvider, LoginStateModel>(client => client.GetByUserIdAndSystemId(userId, systemId));
        }
    }
}
