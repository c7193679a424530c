/*
 * Maintains user accounts: creation, profile and password edits, deletion, status changes, lookup
 * by id or user name, and a filtered, paged listing. Each write runs a stored procedure through
 * ProviderBase and reports success when the return value is positive. GetPagedList assembles a
 * PagedSqlParameters object with optional user name, gender and status filters, and pages newest
 * first. GetUserModel maps rows for every read, casting the Gender and Status bytes back to their
 * enums.
 */
using System;
using KudySharp.Data;
using KudySharp.Utility;
using Dalnetec.IDataProvider;
using Dalnetec.Model;

namespace Dalnetec.SqlServerProvider {
    /// <summary>
    /// 用户数据提供器
    /// </summary>
    public sealed class UserProvider : ProviderBase, IUserProvider {
        /// <inheritdoc />
        public bool Add(string userName, string password, string passwordSalt, UserGender gender, string realName, string email, string mobile, UserStatus status) {
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_User_Add", userName, password, passwordSalt, gender, realName, email, mobile, status);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool EditById(Guid id, string password, string passwordSalt, UserGender gender, string realName, string email, string mobile, UserStatus status) {
            // The user name is not an argument, so an edit by id never changes it.
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_User_EditById", id, password, passwordSalt, gender, realName, email, mobile, status);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool EditPasswordByUserName(string userName, string password, string passwordSalt) {
            // Identifies the user by name rather than id and changes only the password and salt.
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_User_EditPasswordByUserName", userName, password, passwordSalt);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool DeleteByIds(Guid[] ids) {
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_User_DeleteByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool SetStatusByIds(Guid[] ids, UserStatus status) {
            // The status is cast to Byte before it is sent, while Add and EditById pass their enum
            // values unconverted.
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_User_SetStatusByIds", SqlServerHelper.ToCommaString(ids), (Byte) status);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public UserModel GetById(Guid id) {
            return this.GetModel(this.GetUserModel, "SP_Dalnetec_User_GetById", id);
        }
        /// <inheritdoc />
        public UserModel GetByUserName(string userName) {
            // A name with no match returns a default UserModel rather than null.
            return this.GetModel(this.GetUserModel, "SP_Dalnetec_User_GetByUserName", userName);
        }
        /// <inheritdoc />
        public IPagedList<UserModel> GetPagedList(string userName, UserGender? gender, UserStatus? status, int pageSize, int pageIndex) {
            PagedSqlParameters pagedSqlParameters = new PagedSqlParameters {
                SelectExpression = "*",
                FromExpression = "[dbo].[User]",
                MasterTable = "[dbo].[User]",
                MasterPrimaryKey = "[Id]",
                AutoIncrementKeyMode = false, //由于按创建时间倒排,所以需要传统分页
                WhereExpression = String.Empty,
                OrderExpression = "[CreateDate]",
                Descending = true,
                MaxPageIndex = 0,
                PageSize = pageSize,
                PageIndex = pageIndex
            };
            if (!String.IsNullOrEmpty(userName)) {
                pagedSqlParameters.WhereExpression += " AND [UserName] LIKE '%" + SqlServerHelper.EscapeLike(userName) + "%'";
            }
            if (gender.HasValue) {
                // The enum is written as its numeric byte without quotes, so a gender stored as 1
                // adds " AND [Gender]=1".
                pagedSqlParameters.WhereExpression += " AND [Gender]=" + (Byte) gender.Value;
            }
            if (status.HasValue) {
                // Status is appended the same way. With both filters set and no user name, the
                // clause reads " AND [Gender]=1 AND [Status]=2" for those byte values.
                pagedSqlParameters.WhereExpression += " AND [Status]=" + (Byte) status.Value;
            }
            return this.GetPagedList(this.GetUserModel, pagedSqlParameters);
        }
        /// <summary>
        /// 转换用户
        /// </summary>
        /// <param name="reader">数据源</param>
        private UserModel GetUserModel(DataReader reader) {
            return new UserModel {
                Id = reader.GetGuid("Id"),
                UserName = reader.GetString("UserName").Trim(),
                Password = reader.GetString("Password"),
                PasswordSalt = reader.GetString("PasswordSalt"),
                Gender = (UserGender) reader.GetByte("Gender"),
                RealName = reader.GetString("RealName").Trim(),
                Email = reader.GetString("Email"),
                Mobile = reader.GetString("Mobile").Trim(),
                Status = (UserStatus) reader.GetByte("Status"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
