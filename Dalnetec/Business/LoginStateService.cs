/*
 * Forwards reads and writes of a user's per-system login state, including the last login IP, the
 * login date and the password fields, to an ILoginStateProvider through
 * ServiceContext.Current.CreateChannel.
 */
using System;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Zenvivo;

namespace Dalnetec.Business
{
    /// <summary>
    /// Declared internal, so only code in the same assembly can call it.
    /// </summary>
    internal static class LoginStateService
    {
        #region 写入/修改用户登录状态

        /// <summary>
        /// 添加或编辑指定系统及用户的登录状态 - 只能用于验证系统对应服务的调用，非验证客户端不能肆意修改。
        /// </summary>
        public static bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string nowLoginIp, DateTime nowLoginDate, string password, string passwordSalt)
        {
            // The password and salt are passed on exactly as received; no password derivation
            // happens here.
            return ServiceContext.Current.CreateChannel<LoginStateProviderModule, ILoginStateProvider, Boolean>(proxy => proxy.AddOrEditByUserIdAndSystemId(userId, systemId, nowLoginIp, nowLoginDate, password, passwordSalt));
        }
        #endregion

        #region 获取用户登录状态

        /// <summary>
        /// 获取共指定系统及用户的登录状态
        /// </summary>
        public static LoginStateModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return ServiceContext.Current.CreateChannel<LoginStateProviderModule, ILoginStateProvider, LoginStateModel>(proxy => proxy.GetByUserIdAndSystemId(userId, systemId));
        }
        #endregion
    }
}
