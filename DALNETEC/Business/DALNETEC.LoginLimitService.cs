/*
 * Forwards login-limit settings to ILoginLimitProvider through
 * ServiceContext.Current.CreateChannel, passing the module and provider interface as type
 * arguments. Each method makes a single channel call and returns what that call yields, with its
 * arguments passed on unchanged.
 */
using System;

using DALNETEC.Core;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;
using DALNETEC.Core.Modules;
using KudySharp.Utility;

namespace DALNETEC.Business
{
    public static class LoginLimitService
    {
        /// <summary>
        /// 添加或根据UserId和SystemId编辑
        /// <see cref="LoginLimitModel.InspectTimeStamp"/>
        /// </summary>
        public static bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, bool loginEnabled, bool ipLimited, string allowedIpSet, bool timeLimited, TimeSpan allowedBeginTime, TimeSpan allowedEndTime)
        {
            // Nothing is checked here, neither the allowed IP set nor whether allowedBeginTime
            // comes before allowedEndTime, so any validation has to happen before this call.
            return ServiceContext.Current.CreateChannel<LoginLimitProviderModule, ILoginLimitProvider, bool>(client =>
                client.AddOrEditByUserIdAndSystemId(userId, systemId, loginEnabled, ipLimited, allowedIpSet, timeLimited, allowedBeginTime, allowedEndTime));
        }

        /// <summary>
        /// 根据UserId和SystemId获取
        /// </summary>
        public static LoginLimitModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return ServiceContext.Current.CreateChannel<LoginLimitProviderModule, ILoginLimitProvider, LoginLimitModel>(client =>
                client.GetByUserIdAndSystemId(userId, systemId));
        }
    }
}
