/*
 * Adds and removes user-to-role links through IUserRoleMappingProvider via
 * ServiceContext.Current.CreateChannel. A link is identified only by the userId and roleId pair,
 * with no separate mapping id.
 */
using System;

using DALNETEC.Core;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;
using DALNETEC.Core.Modules;
using KudySharp.Utility;

namespace DALNETEC.Business
{
    public static class UserRoleMappingService
    {
        /// <summary>
        /// 添加
        /// </summary>
        public static bool Add(Guid userId, Guid roleId)
        {
            return ServiceContext.Current.CreateChannel<UserRoleMappingProviderModule, IUserRoleMappingProvider, bool>(client =>
                client.Add(userId, roleId));
        }

        /// <summary>
        /// 根据UserId和RoleId删除
        /// </summary>
        public static bool DeleteByUserIdAndRoleId(Guid userId, Guid roleId)
        {
            // Deletion is keyed on the same pair that Add takes, so callers remove a link without
            // knowing any mapping id.
            return ServiceContext.Current.CreateChannel<UserRoleMappingProviderModule, IUserRoleMappingProvider, bool>(client =>
                client.DeleteByUserIdAndRoleId(userId, roleId));
        }
    }
}
