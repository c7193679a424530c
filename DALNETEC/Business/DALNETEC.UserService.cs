/*
 * Manages user records through IUserProvider via ServiceContext.Current.CreateChannel, with one
 * channel call per method. Passwords are turned into a stored value and salt by
 * SiteUtils.CreateUserPasswordAndSalt before they travel, both in Add and, when a new password is
 * given, in EditById. EditPasswordByUserName does no hashing and forwards the password and salt
 * exactly as given. The rest are plain pass-throughs for deleting users, changing their status,
 * looking them up and paging through them.
 */
using System;

using DALNETEC.Core;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;
using DALNETEC.Core.Modules;
using KudySharp.Utility;

namespace DALNETEC.Business
{
    public static class UserService
    {
        /// <summary>
        /// 添加
        /// </summary>
        public static bool Add(string userName, string password, UserGender gender, string realName, string email, string mobile, UserStatus status)
        {
            string newPasswordToSave;
            string newPasswordSalt;
            // Add hashes the raw password as given, without the trimming that EditById applies;
            // only the derived value and its salt are sent to the provider.
            SiteUtils.CreateUserPasswordAndSalt(password, out newPasswordToSave, out newPasswordSalt);
            return ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, bool>(client =>
                client.Add(userName, newPasswordToSave, newPasswordSalt, gender, realName, email, mobile, status));
        }

        /// <summary>
        /// 根据Id编辑
        /// <see cref="UserModel.UpdateTimeStamp"/>
        /// </summary>
        public static bool EditById(Guid id, string newPassword, string oldPassword, string oldPasswordSalt, UserGender gender, string realName, string email, string mobile, UserStatus status)
        {
            // Null becomes empty and surrounding whitespace is removed, so a password made only of
            // spaces counts as no change; for example, "  " trims to "" and the old hash and salt
            // are kept.
            newPassword = (newPassword ?? string.Empty).Trim();
            // The defaults are the existing stored value and salt, which are sent back unchanged
            // when no new password is supplied.
            string newPasswordToSave = oldPassword;
            string newPasswordSalt = oldPasswordSalt;
            if (!string.IsNullOrEmpty(newPassword))
            {
                // A new value and salt replace both defaults together, so the stored pair always
                // comes from one derivation.
                SiteUtils.CreateUserPasswordAndSalt(newPassword, out newPasswordToSave, out newPasswordSalt);
            }
            return ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, bool>(client =>
                client.EditById(id, newPasswordToSave, newPasswordSalt, gender, realName, email, mobile, status));
        }

        /// <summary>
        /// 根据UserName编辑用户密码（该方法提供给静态方法管理员密码重置）
        /// </summary>
        public static bool EditPasswordByUserName(string userName, string password, string passwordSalt)
        {
            // No hashing happens here, so the password and salt passed in are exactly what reaches
            // the provider.
            return ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, bool>(client =>
                client.EditPasswordByUserName(userName, password, passwordSalt));
        }

        /// <summary>
        /// 根据Ids删除
        /// </summary>
        public static bool DeleteByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, bool>(client =>
                client.DeleteByIds(ids));
        }

        /// <summary>
        /// 根据Ids批量设置状态
        /// </summary>
        public static bool SetStatusByIds(Guid[] ids, UserStatus status)
        {
            // One status is applied to every id in the array in a single provider call.
            return ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, bool>(client =>
                client.SetStatusByIds(ids, status));
        }

        /// <summary>
        /// 根据Id获取
        /// </summary>
        public static UserModel GetById(Guid id)
        {
            return ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, UserModel>(client =>
                client.GetById(id));
        }

        /// <summary>
        /// 根据UserName获取
        /// </summary>
        public static UserModel GetByUserName(string userName)
        {
            return ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, UserModel>(client =>
                client.GetByUserName(userName));
        }

        /// <summary>
        /// 分页多条件查询
        /// </summary>
        public static PagedList<UserModel> GetPagedList(string userName, UserGender? gender, UserStatus? status, int pageSize, int pageIndex)
        {
            // Gender and status are forwarded as null when they are not set, and pageSize and
            // pageIndex are not checked here, so their valid range and the base of pageIndex are
            // left to the provider.
            return ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, PagedList<UserModel>>(client =>
                client.GetPagedList(userName, gender, status, pageSize, pageIndex));
        }
    }
}
