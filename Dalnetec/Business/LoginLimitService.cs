/*
 * Forwards reads and writes of a user's per-system login and access limits to an
 * ILoginLimitProvider. It does so by handing a lambda to ServiceContext.Current.CreateChannel,
 * typed by the provider module, the interface and the result. Neither method keeps state or checks
 * its arguments.
 */
using System;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Zenvivo;

namespace Dalnetec.Business
{
    public static class LoginLimitService
    {
        #region 写入/修改登录/访问限制

        /// <summary>
        /// 添加或编辑指定系统及用户的登录/访问限制
        /// </summary>
        public static Boolean AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, Boolean loginEnabled,
            Boolean ipLimited, String allowedIpSet, Boolean timeLimited, TimeSpan allowedBeginTime, TimeSpan allowedEndTime)
        {
            // All eight arguments are captured by the lambda and passed on in the same order, and
            // the provider's Boolean is returned as is; no check here relates the begin time to
            // the end time.
            return
                ServiceContext.Current.CreateChannel<LoginLimitProviderModule, ILoginLimitProvider, Boolean>(
                    proxy =>
                        proxy.AddOrEditByUserIdAndSystemId(userId, systemId, loginEnabled, ipLimited, allowedIpSet,
                            timeLimited, allowedBeginTime, allowedEndTime));
        }
        #endregion

        #region 获取登录/访问限制

        /// <summary>
        /// 获取指定系统及用户的登录/访问限制
        /// </summary>
        public static LoginLimitModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return
                ServiceContext.Current.CreateChannel<LoginLimitProviderModule, ILoginLimitProvider, LoginLimitModel>(
                    proxy => proxy.GetByUserIdAndSystemId(userId, systemId));
        }
        #endregion
    }
}
