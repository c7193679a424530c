/*
 * Stores user accounts and queries them by id, by user name or as a filtered page. Write methods
 * send their arguments to stored procedures through ProviderBase and count a positive result as
 * success. GetPagedList builds a WHERE fragment from optional filters and runs a paged query over
 * the User table, newest first. Gender and status are read from byte columns and cast back to
 * enums.
 */
using System;
using KudySharp.Data;
using KudySharp.Utility;
using DALNETEC.Data.IProvider;
using DALNETEC.Models;

namespace DALNETEC.Data.SqlServerProvider
{
    public sealed class UserProvider : ProviderBase, IUserProvider
    {
        /// <summary>
        /// Password and salt are passed on as given; no hashing happens in this class.
        /// </summary>
        public bool Add(string userName, string password, string passwordSalt, UserGender gender, string realName, string email, string mobile, UserStatus status)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_User_Add", userName, password, passwordSalt, gender, realName, email, mobile, status);
            return Convert.ToInt32(returnValue) > 0;
        }

        /// <summary>
        /// EditById takes no user name, so this class offers no rename. EditPasswordByUserName is
        /// the only write keyed by name.
        /// </summary>
        public bool EditById(Guid id, string password, string passwordSalt, UserGender gender, string realName, string email, string mobile, UserStatus status)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_User_EditById", id, password, passwordSalt, gender, realName, email, mobile, status);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool EditPasswordByUserName(string userName, string password, string passwordSalt)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_User_EditPasswordByUserName", userName, password, passwordSalt);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool DeleteByIds(Guid[] ids)
        {
            // All ids travel as one string built by ToCommaString.
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_User_DeleteByIds", ids.ToCommaString());
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool SetStatusByIds(Guid[] ids, UserStatus status)
        {
            // Status is cast to byte explicitly here, while Add and EditById pass the enum itself.
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_User_SetStatusByIds", ids.ToCommaString(), (byte)status);
            return Convert.ToInt32(returnValue) > 0;
        }

        public UserModel GetById(Guid id)
        {
            return GetModel(GetUserModel, "SP_DALNETEC_User_GetById", id);
        }

        public UserModel GetByUserName(string userName)
        {
            // An unknown user name gives a default model, not null, so callers must check its
            // fields to tell a miss from a hit.
            return GetModel(GetUserModel, "SP_DALNETEC_User_GetByUserName", userName);
        }

        public PagedList<UserModel> GetPagedList(string userName, UserGender? gender, UserStatus? status, int pageSize, int pageIndex)
        {
            var parameters = new PagedSqlParameters()
            {
                SelectExpression = "*",
                FromExpression = "[dbo].[User]",
                MasterTable = "[dbo].[User]",
                MasterPrimaryKey = "[Id]",
                AutoIncrementKeyMode = false,
                WhereExpression = string.Empty,
                OrderExpression = "[CreateDate]",
                Descending = true,
                MaxPageIndex = 0,
                PageSize = pageSize,
                PageIndex = pageIndex,
            };
            // Filters append " AND" clauses in this order. For userName "li" and a gender whose
            // numeric value is 1, the fragment is " AND [UserName] LIKE '%li%' AND [Gender]=1".
            // Gender and status are compared as numbers without quotes.
            if (!string.IsNullOrEmpty(userName))
                parameters.WhereExpression += string.Format(" AND [UserName] LIKE '%{0}%'", SqlServerHelper.EscapeLike(userName));
            if (gender.HasValue)
                parameters.WhereExpression += string.Format(" AND [Gender]={0}", (byte)gender.Value);
            if (status.HasValue)
                parameters.WhereExpression += string.Format(" AND [Status]={0}", (byte)status.Value);
            return GetPagedList(GetUserModel, parameters);
        }

        private UserModel GetUserModel(DataReader reader)
        {
            // Gender and Status are cast from bytes without checks. UserName, RealName and Mobile
            // are trimmed, while Email, Password and PasswordSalt are kept as stored.
            return new UserModel
            {
                Id = reader.GetGuid("Id"),
                UserName = reader.GetString("UserName").Trim(),
                Password = reader.GetString("Password"),
                PasswordSalt = reader.GetString("PasswordSalt"),
                Gender = (UserGender)reader.GetByte("Gender"),
                RealName = reader.GetString("RealName").Trim(),
                Email = reader.GetString("Email"),
                Mobile = reader.GetString("Mobile").Trim(),
                Status = (UserStatus)reader.GetByte("Status"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
