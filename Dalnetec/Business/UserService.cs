/*
 * Manages user accounts: creation, editing, password changes, deletion, status changes, lookups
 * and paged search, each forwarded to an IUserProvider through
 * ServiceContext.Current.CreateChannel. Add and EditById differ from the rest because they turn a
 * plain password into a stored value and salt with AppUtils.CreateUserPasswordAndSalt before the
 * provider call. The provider therefore receives only those derived values from these two methods.
 * EditPasswordByUserName, in contrast, forwards whatever password and salt it is given.
 */
using System;
using KudySharp.Utility;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Zenvivo;
using Dalnetec.Utility;

namespace Dalnetec.Business
{
    public static class UserService
    {
        #region 成员增删改

        #region 添加

        /// <summary>
        /// 添加
        /// </summary>
        public static Boolean Add(String userName, String password, UserGender gender, String realName, String email,
            String mobile, UserStatus status)
        {
            String newPasswordToSave;
            String newPasswordSalt;
            // The raw password is replaced by the stored value and salt produced here, and only
            // those two outputs reach proxy.Add. Unlike in EditById, the password is not trimmed
            // or tested for empty first.
            AppUtils.CreateUserPasswordAndSalt(password, out newPasswordToSave, out newPasswordSalt);

            return
                ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, Boolean>(
                    proxy =>
                        proxy.Add(userName, newPasswordToSave, newPasswordSalt, gender, realName, email, mobile, status));
        }
        #endregion

        #region 编辑

        /// <summary>
        /// 编辑指定ID的记录
        /// </summary>
        public static Boolean EditById(Guid id, String newPassword, String oldPassword, String oldPasswordSalt, UserGender gender,
            String realName, String email, String mobile, UserStatus status)
        {
            // Null becomes empty and surrounding whitespace is dropped, so null, "" and "   " all
            // mean keep the current password.
            newPassword = (newPassword ?? String.Empty).Trim();
            // Defaults to the caller's existing stored password and salt, which are sent unchanged
            // when no new password is given. For example, newPassword "  " trims to "", skips the
            // block below, and proxy.EditById receives oldPassword and oldPasswordSalt.
            String newPasswordToSave = oldPassword;
            String newPasswordSalt = oldPasswordSalt;
            if (!String.IsNullOrEmpty(newPassword))
            {
                // A non-empty password such as " abc " has already been trimmed to "abc". Here it
                // is turned into a freshly derived stored value and salt, which overwrite both
                // defaults.
                AppUtils.CreateUserPasswordAndSalt(newPassword, out newPasswordToSave, out newPasswordSalt);
            }

            return
                ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, Boolean>(
                    proxy =>
                        proxy.EditById(id, newPasswordToSave, newPasswordSalt, gender, realName, email,
                            mobile,
                            status));
        }
        #endregion

        #region 修改口令

        /// <summary>
        /// 修改指定用户的口令
        /// </summary>
        public static Boolean EditPasswordByUserName(String userName, String password, String passwordSalt)
        {
            // The password and salt are forwarded as received, without CreateUserPasswordAndSalt,
            // so whatever form the caller supplies is what the provider receives.
            return
                ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, Boolean>(
                    proxy =>
                        proxy.EditPasswordByUserName(userName, password, passwordSalt));
        }
        #endregion

        #region 删除

        /// <summary>
        /// 根据ID删除记录
        /// </summary>
        public static Boolean DeleteByIds(Guid[] ids)
        {
            return
                ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, Boolean>(
                    proxy => proxy.DeleteByIds(ids));
        }
        #endregion

        #region 设置状态

        /// <summary>
        /// 根据指定ID集合设置指定记录的状态
        /// </summary>
        public static Boolean SetStatusByIds(Guid[] ids, UserStatus status)
        {
            // A single status value is sent together with the whole ids array; the array is not
            // checked here.
            return
                ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, Boolean>(
                    proxy => proxy.SetStatusByIds(ids, status));
        }
        #endregion

        #endregion

        #region 成员查询

        #region 根据ID查询

        /// <summary>
        /// 根据ID查询指定的成员信息
        /// </summary>
        public static UserModel GetById(Guid id)
        {
            return
                ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, UserModel>(
                    proxy => proxy.GetById(id));
        }

        /// <summary>
        /// 根据用户名查询指定的成员信息
        /// </summary>
        public static UserModel GetByUserName(String userName)
        {
            return
                ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, UserModel>(
                    proxy => proxy.GetByUserName(userName));
        }
        #endregion

        #region 返回列表

        /// <summary>
        /// 根据搜索条件分页查询成员列表
        /// </summary>
        /// <param name="userName">要匹配的用户名，null/empty表示不过滤该属性，支持通配符*%</param>
        /// <param name="gender">要限定的性别，null表示不过滤</param>
        /// <param name="status">要匹配的用户状态，null表示不过滤</param>
        public static PagedList<UserModel> GetPagedList(String userName,
            UserGender? gender, UserStatus? status, Int32 pageSize, Int32 pageIndex)
        {
            // A null gender or status is forwarded as null, and the provider's page is converted
            // with ToPagedList inside the lambda before it is returned.
            return
                ServiceContext.Current.CreateChannel<UserProviderModule, IUserProvider, PagedList<UserModel>>(
                    proxy => proxy.GetPagedList(userName, gender, status, pageSize, pageIndex).ToPagedList());
        }
        #endregion

        #endregion
    }
}
