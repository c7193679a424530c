/*
 * Links a user to a role and unlinks them by forwarding each request to an
 * IUserRoleMappingProvider through ServiceContext.Current.CreateChannel, then returning its
 * Boolean.
 */
using System;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Zenvivo;

namespace Dalnetec.Business
{
    public static class UserRoleMappingService
    {
        /// <summary>
        /// 关联用户编号和角色编号
        /// </summary>
        public static Boolean Add(Guid userId, Guid roleId)
        {
            // Both IDs go to the provider as given; no check for an existing pair is made here.
            return
                ServiceContext.Current.CreateChannel<UserRoleMappingProviderModule, IUserRoleMappingProvider, Boolean>(
                    proxy => proxy.Add(userId, roleId));
        }

        /// <summary>
        /// 解除关联用户编号和角色编号
        /// </summary>
        public static Boolean DeleteByUserIdAndRoleId(Guid userId, Guid roleId)
        {
            return
                ServiceContext.Current.CreateChannel<UserRoleMappingProviderModule, IUserRoleMappingProvider, Boolean>(
                    proxy => proxy.DeleteByUserIdAndRoleId(userId, roleId));
        }
    }
}
